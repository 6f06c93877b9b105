using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BaseDeDatos;

[assembly: InternalsVisibleTo("Tests")]

namespace BrileTro
{
    static class Program
    {
        /// <summary>
        /// Opens (or creates) the database, shows the main window and closes the database when
        /// the window closes.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SQLClass.IniciarBaseDatos();
            Application.Run(new PantallaPrincipal());
            SQLClass.closeDB();
        }
    }
}
