/*
 * Loads the device by id, and FormularioAsistente.tipoAsistente picks Manager, MicroKard or, for
 * any other result, Kard configuration. The chosen step class draws into the form's panels, and
 * its OnFinalizarConfiguracion event closes the form. Its start call is deferred to Shown, so it
 * runs only once the window is visible.
 */
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro.FormConfigurarDispositivo
{
    /// <summary>
    /// Wizard that changes a stored device's relay configuration through the step class of its
    /// kind, and closes when that class finishes.
    /// </summary>
    public class FormConfigurarDispositivo : FormularioAsistente
    {

        public FormConfigurarDispositivo(int idDispositivo) : base(Language.rm.GetString("ConfigurarDispositivo"), Properties.Resources.configure_device)
        {
            Dispositivo dispositivo = SQLClass.getDispositivoId(idDispositivo);
            switch (FormularioAsistente.tipoAsistente(dispositivo))
            {
                case FormularioAsistente.MANAGER:
                    ConfigurarManager manager = new ConfigurarManager(panelTitulo, panelContainer, dispositivo);
                    manager.OnFinalizarConfiguracion += Close;
                    this.Shown += (s, e) => manager.iniciarConfiguracionManager();
                    break;
                case FormularioAsistente.MICROKARD:
                    ConfigurarMicroKard microKard = new ConfigurarMicroKard(panelTitulo, panelContainer, dispositivo);
                    microKard.OnFinalizarConfiguracion += Close;
                    this.Shown += (s, e) => microKard.iniciarConfiguracionMicroKard();
                    break;
                // The default branch catches every other result, so any tipoAsistente value that
                // is not MANAGER or MICROKARD is configured as a Kard.
                default:
                    ConfigurarKard kard = new ConfigurarKard(panelTitulo, panelContainer, dispositivo);
                    kard.OnFinalizarConfiguracion += Close;
                    this.Shown += (s, e) => kard.iniciarConfiguracionKard();
                    break;
            }
        }
    }
}
