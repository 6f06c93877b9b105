using System;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Asks for the name of a new access of the installation and stores it. An empty name is
    /// refused and nothing is stored.
    /// </summary>
    public class CrearNuevoAcceso : DialogoFormulario
    {
        private int idInstalacion;
        private TextBox textBoxNombre;

        public CrearNuevoAcceso(int idInstalacion) : base(Language.rm.GetString("CrearNuevoAcceso"))
        {
            this.idInstalacion = idInstalacion;
            textBoxNombre = agregarCampo(Language.rm.GetString("IntroducirNombreAcceso"), "");
            agregarBotones(crearBoton(Language.rm.GetString("Guardar"), guardar_Click), crearBotonCancelar());
        }

        private void guardar_Click(object sender, EventArgs e)
        {
            if (textBoxNombre.Text.Trim() == "")
            {
                new DialogoPersonalizado(1, Language.rm.GetString("CamposObligatorios")).ShowDialog();
                return;
            }
            SQLClass.insertarAcceso(textBoxNombre.Text, idInstalacion);
            this.DialogResult = DialogResult.OK;
        }
    }
}
