/*
 * Picks the delete step class for the device's kind, gives it the wizard's title and content
 * panels, and starts it only once the form is shown. When the step class raises
 * OnFinalizarConfiguracion, finalizar reads the database again and sets DialogResult from whether
 * the device row still exists. Setting DialogResult closes the form when it was opened with
 * ShowDialog.
 */
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro.FormDeleteDispositivo
{
    /// <summary>
    /// Wizard that deletes a stored device through the step class of its kind. When that class
    /// finishes, DialogResult is OK if the device is gone from the database and Cancel if not.
    /// </summary>
    public class FormDeleteDispositivo : FormularioAsistente
    {
        /// <summary>
        /// Kept so that finalizar can look the device up again after the step class has run.
        /// </summary>
        private int idDispositivo;

        public FormDeleteDispositivo(int idDispositivo) : base(Language.rm.GetString("EliminarDispositivo"), Properties.Resources.delete_device)
        {
            this.idDispositivo = idDispositivo;
            Dispositivo dispositivo = SQLClass.getDispositivoId(idDispositivo);
            switch (FormularioAsistente.tipoAsistente(dispositivo))
            {
                case FormularioAsistente.MANAGER:
                    DeleteManager manager = new DeleteManager(panelTitulo, panelContainer, dispositivo);
                    manager.OnFinalizarConfiguracion += finalizar;
                    // Only wired up here: the step class starts on Shown, after the panels are on
                    // screen, not during construction.
                    this.Shown += (s, e) => manager.iniciarConfiguracionManager();
                    break;
                case FormularioAsistente.MICROKARD:
                    DeleteMicroKard microKard = new DeleteMicroKard(panelTitulo, panelContainer, dispositivo);
                    microKard.OnFinalizarConfiguracion += finalizar;
                    this.Shown += (s, e) => microKard.iniciarConfiguracionMicroKard();
                    break;
                default:
                    DeleteKard kard = new DeleteKard(panelTitulo, panelContainer, dispositivo);
                    kard.OnFinalizarConfiguracion += finalizar;
                    this.Shown += (s, e) => kard.iniciarConfiguracionKard();
                    break;
            }
        }

        /// <summary>
        /// The result comes from the database, not from the step class. If a finish leaves the row
        /// in place, for example after a failure or a cancel, the result is Cancel.
        /// </summary>
        private void finalizar()
        {
            this.DialogResult = SQLClass.getDispositivoId(idDispositivo) == null ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
