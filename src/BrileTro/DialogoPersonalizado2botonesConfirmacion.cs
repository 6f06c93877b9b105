using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Asks for confirmation: Aceptar answers OK and Cancelar answers Cancel.
    /// </summary>
    public class DialogoPersonalizado2botonesConfirmacion : DialogoPersonalizado
    {
        public DialogoPersonalizado2botonesConfirmacion(int tipo, string mensaje) : base(tipo, mensaje, false)
        {
            agregarBoton(Language.rm.GetString("Aceptar"), DialogResult.OK);
            agregarBoton(Language.rm.GetString("Cancelar"), DialogResult.Cancel);
        }
    }
}
