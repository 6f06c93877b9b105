using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Asks whether to try again: Reintentar answers Retry and Cancelar answers Cancel.
    /// </summary>
    public class DialogoPersonalizado2botones : DialogoPersonalizado
    {
        public DialogoPersonalizado2botones(int tipo, string mensaje) : base(tipo, mensaje, false)
        {
            agregarBoton(Language.rm.GetString("Reintentar"), DialogResult.Retry);
            agregarBoton(Language.rm.GetString("Cancelar"), DialogResult.Cancel);
        }
    }
}
