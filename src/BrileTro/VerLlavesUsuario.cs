/*
 * Builds a view-only dialog. It loads the user, places a details list captioned with the full
 * name, adds one row per key from getLlavesUsuario with the key's name and getTipo text, and
 * offers a single Salir button.
 */
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Shows the keys a user holds in the installation, with their type.
    /// </summary>
    public class VerLlavesUsuario : DialogoFormulario
    {
        public VerLlavesUsuario(int idUsuario, int idInstalacion) : base(Language.rm.GetString("VerLlaves"))
        {
            Usuario usuario = SQLClass.getUsuario(idUsuario);
            ListView listViewLlaves = agregarCampo(usuario.Nombre + " " + usuario.Apellidos, new ListView(), 250);
            listViewLlaves.View = View.Details;
            listViewLlaves.Columns.Add(Language.rm.GetString("Nombre"), 300);
            listViewLlaves.Columns.Add(Language.rm.GetString("Tipo"), 150);
            // Only the keys of this user within the given installation are listed.
            foreach (Llave llave in SQLClass.getLlavesUsuario(idUsuario, idInstalacion))
            {
                listViewLlaves.Items.Add(new ListViewItem(new string[] { llave.Nombre, llave.getTipo() }));
            }
            // Salir sets DialogResult to OK, which closes a modal dialog. Nothing in the database
            // is changed.
            agregarBotones(crearBoton(Language.rm.GetString("Salir"), (s, e) => this.DialogResult = DialogResult.OK));
        }
    }
}
