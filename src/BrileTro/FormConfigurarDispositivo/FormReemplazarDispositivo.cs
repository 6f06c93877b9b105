/*
 * Loads the device by id and builds the replacement step class for its kind, passing in the form
 * itself and its title controls. Each class closes the form through OnFinalizarConfiguracion.
 * Manager and MicroKard start waiting for the new unit on Shown, while the Kard class starts at
 * once inside the constructor, before the form is visible.
 */
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro.FormAltaDispositivo;

namespace BrileTro.FormConfigurarDispositivo
{
    /// <summary>
    /// Wizard that replaces a stored device by another unit of its kind through the step class of
    /// that kind, and closes when that class finishes.
    /// </summary>
    public class FormReemplazarDispositivo : FormularioAsistente
    {

        public FormReemplazarDispositivo(int idDispositivo) : base(Language.rm.GetString("ReemplazarDispositivo"), Properties.Resources.change_device)
        {
            Dispositivo dispositivo = SQLClass.getDispositivoId(idDispositivo);
            switch (FormularioAsistente.tipoAsistente(dispositivo))
            {
                case FormularioAsistente.MANAGER:
                    ReemplazarManager manager = new ReemplazarManager(dispositivo, iconTitle, labelTitle, panelTitulo, panelContainer, this);
                    manager.OnFinalizarConfiguracion += Close;
                    this.Shown += (s, e) => manager.WaitingReceptor();
                    break;
                case FormularioAsistente.MICROKARD:
                    ReemplazarMicroKard microKard = new ReemplazarMicroKard(dispositivo, iconTitle, labelTitle, panelTitulo, panelContainer, this);
                    microKard.OnFinalizarConfiguracion += Close;
                    this.Shown += (s, e) => microKard.WaitingDispositivoMicroKard();
                    break;
                default:
                    ReemplazarKard kard = new ReemplazarKard(dispositivo, iconTitle, labelTitle, panelTitulo, panelContainer, this);
                    kard.OnFinalizarConfiguracion += Close;
                    // Unlike the other two kinds, this runs during construction, so whatever it
                    // does happens before the window is shown.
                    kard.iniciarReemplazarKard();
                    break;
            }
        }
    }
}
