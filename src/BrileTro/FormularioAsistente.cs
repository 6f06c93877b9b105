using System.Drawing;
using JaltaRia;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Base of the device wizards: a green title bar with its picture and text above the 484x551
    /// panel where the step classes put their screens.
    /// </summary>
    public class FormularioAsistente : Form
    {
        protected PictureBox iconTitle = new PictureBox();
        protected Label labelTitle = new Label();
        protected Panel panelTitulo = new Panel();
        protected Panel panelContainer = new Panel();

        protected FormularioAsistente(string titulo, Image icono)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(484, 621);

            panelTitulo.Bounds = new Rectangle(0, 0, 484, 70);
            panelTitulo.BackColor = Colors.VerdePrincipal;
            iconTitle.Bounds = new Rectangle(10, 10, 50, 50);
            iconTitle.SizeMode = PictureBoxSizeMode.Zoom;
            labelTitle.Bounds = new Rectangle(70, 10, 404, 50);
            labelTitle.Font = new Font("Source Sans Pro", 14);
            labelTitle.ForeColor = Color.White;
            labelTitle.TextAlign = ContentAlignment.MiddleLeft;
            panelTitulo.Controls.Add(iconTitle);
            panelTitulo.Controls.Add(labelTitle);

            panelContainer.Bounds = new Rectangle(0, 70, 484, 551);
            this.Controls.Add(panelTitulo);
            this.Controls.Add(panelContainer);
            labelTitle.Text = titulo;
            iconTitle.Image = icono;
        }
    
        public const int MANAGER = 1;
        public const int KARD = 0;
        public const int MICROKARD = 2;

        /// <summary>
        /// tipoDispositivo 1 is the Manager; a device of type 0 is a MicroKard when its stored
        /// model starts with the MicroKard product id, otherwise a Kard.
        /// </summary>
        public static int tipoAsistente(Dispositivo dispositivo)
        {
            if (dispositivo.TipoDispositivo == 1)
                return MANAGER;
            string modelo = BaseDeDatos.SQLClass.getDispositivoKard(dispositivo.IdDispositivo).Modelo;
            return modelo.StartsWith(((int)Constantes.IDENTIFICADOR.PRODUCTO_UKARD).ToString("X2")) ? MICROKARD : KARD;
        }
    }
}
