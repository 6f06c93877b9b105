using System.Drawing;
using System.Windows.Forms;

namespace BrileTro.FormAltaDispositivo
{
    /// <summary>
    /// Wizard that adds a device to an access. Its first screen offers the three device kinds;
    /// the chosen step class then swaps its screens into panelContainer, stores the device on
    /// acceso and sets DialogResult when it finishes.
    /// </summary>
    public class FormAltaDispositivo : FormularioAsistente
    {
        public int acceso;

        public FormAltaDispositivo(int acceso) : base(Language.rm.GetString("AltaNuevoDispositivo"), Properties.Resources.select_device)
        {
            this.acceso = acceso;

            ManagerProgramming manager = new ManagerProgramming(iconTitle, labelTitle, panelTitulo, panelContainer, this);
            NorrivanKardProgramming kard = new NorrivanKardProgramming(iconTitle, labelTitle, panelTitulo, panelContainer, this);
            MicroKardProgramming microKard = new MicroKardProgramming(iconTitle, labelTitle, panelTitulo, panelContainer, this);

            FlowLayoutPanel panelTipos = new FlowLayoutPanel();
            panelTipos.Dock = DockStyle.Fill;
            panelTipos.Padding = new Padding(10);
            ButtonTipoDispositivo botonManager = new ButtonTipoDispositivo(Language.rm.GetString("ReceptorNorrivanKode"), Language.rm.GetString("DescripcionBuscarKode"), Properties.Resources.receptoreKode);
            botonManager.Click += manager.WaitingReceptor;
            ButtonTipoDispositivo botonKard = new ButtonTipoDispositivo(Language.rm.GetString("ReceptorKard"), Language.rm.GetString("DescripcionReceptorKard"), Properties.Resources.kardReceiver);
            botonKard.Click += kard.WaitingReceptorKard;
            ButtonTipoDispositivo botonMicroKard = new ButtonTipoDispositivo(Language.rm.GetString("LectorMicroKard"), Language.rm.GetString("ConecteLectorMicroKard"), Properties.Resources.uKardDevice);
            botonMicroKard.Click += microKard.WaitingDispositivoMicroKard;
            panelTipos.Controls.AddRange(new Control[] { botonManager, botonKard, botonMicroKard });
            panelContainer.Controls.Add(panelTipos);
        }
    }
}
