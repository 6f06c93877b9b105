/*
 * Uses one six-field DialogoFormulario for both creating and editing a user, choosing the mode by
 * whether a user was passed. Fields start from that user's values or from empty strings. Saving is
 * refused until the name and surnames hold more than whitespace. A new user's returned id is left
 * in usuarioCreado; an edit stores a new Usuario built from the same id and the box texts.
 */
using System;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// With null, creates a user and leaves its id in usuarioCreado; with a user, edits that
    /// user's details. Name and surnames are required.
    /// </summary>
    public class CrearNuevoUsuario : DialogoFormulario
    {
        /// <summary>
        /// Stays -1 when editing or cancelling; only a completed insert replaces it.
        /// </summary>
        public int usuarioCreado = -1;
        private Usuario usuario;
        private TextBox textBoxNombre, textBoxApellidos, textBoxDni, textBoxDireccion, textBoxTelefono, textBoxEmail;

        public CrearNuevoUsuario(Usuario usuario) : base(Language.rm.GetString(usuario == null ? "CrearNuevoUsuario" : "Usuario"))
        {
            this.usuario = usuario;
            // The asterisk marks the two fields that guardar_Click requires.
            textBoxNombre = agregarCampo(Language.rm.GetString("Nombre") + " *", usuario?.Nombre ?? "");
            textBoxApellidos = agregarCampo(Language.rm.GetString("Apellidos") + " *", usuario?.Apellidos ?? "");
            textBoxDni = agregarCampo(Language.rm.GetString("DNI"), usuario?.Dni ?? "");
            textBoxDireccion = agregarCampo(Language.rm.GetString("Direccion"), usuario?.Direccion ?? "");
            textBoxTelefono = agregarCampo(Language.rm.GetString("Telefono"), usuario?.Telefono ?? "");
            textBoxEmail = agregarCampo(Language.rm.GetString("Email"), usuario?.Email ?? "");
            agregarBotones(crearBoton(Language.rm.GetString("Guardar"), guardar_Click), crearBotonCancelar());
        }

        private void guardar_Click(object sender, EventArgs e)
        {
            if (textBoxNombre.Text.Trim() == "" || textBoxApellidos.Text.Trim() == "")
            {
                new DialogoPersonalizado(1, Language.rm.GetString("CamposObligatorios")).ShowDialog();
                return;
            }
            if (usuario == null)
            {
                usuarioCreado = SQLClass.insertarUsuario(textBoxNombre.Text, textBoxApellidos.Text, textBoxDni.Text, textBoxDireccion.Text, textBoxTelefono.Text, textBoxEmail.Text);
            }
            else
            {
                // Every field, DNI and email included, is overwritten with its box text, so
                // emptying a box stores an empty value.
                SQLClass.updateUsuario(new Usuario(usuario.IdUsuarios, textBoxNombre.Text, textBoxApellidos.Text, textBoxDni.Text, textBoxDireccion.Text, textBoxTelefono.Text, textBoxEmail.Text));
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
