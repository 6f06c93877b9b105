using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One database for the whole run, opened as Program.Main opens it, in the HOME the test
    /// command gives.
    /// </summary>
    static class Comun
    {
        static Comun()
        {
            BaseDeDatos.SQLClass.IniciarBaseDatos();
        }

        public static void BaseDeDatosAbierta() { }

        /// <summary>
        /// Clicks the control whose text is texto, as a user would.
        /// </summary>
        public static void pulsar(Control padre, string texto)
        {
            clic(todos(padre).First(c => c.Text == texto));
        }

        public static void clic(Control boton)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boton, new object[] { EventArgs.Empty });
        }

        public static System.Collections.Generic.IEnumerable<Control> todos(Control padre)
        {
            foreach (Control hijo in padre.Controls)
            {
                yield return hijo;
                foreach (Control nieto in todos(hijo))
                    yield return nieto;
            }
        }

        /// <summary>
        /// Lets the forms run, as the program's message loop does, until condicion holds.
        /// </summary>
        public static void esperar(Func<bool> condicion, int segundos = 60)
        {
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!condicion())
            {
                Assert.True(DateTime.Now < limite, "tiempo agotado");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs accion, answering with respuesta every modal dialog it opens that offers it;
        /// returns how many were answered.
        /// </summary>
        public static int responderDialogos(Action accion, string respuesta)
        {
            int abiertos = 0;
            var respondidos = new System.Collections.Generic.HashSet<Form>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    Control boton = todos(f).FirstOrDefault(c => c.Text == respuesta);
                    if (boton == null || !respondidos.Add(f))
                        continue;
                    abiertos++;
                    // On the dialog's own thread: the programming views show theirs from a worker.
                    f.BeginInvoke((Action)(() => clic(boton)));
                }
            };
            timer.Start();
            try { accion(); } finally { timer.Stop(); }
            return abiertos;
        }
    }
}
