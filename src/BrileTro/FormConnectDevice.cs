using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Wizard screen shown while a device is searched for: its picture, how to connect it and a
    /// cancel button whose Click the step class handles.
    /// </summary>
    public class FormConnectDevice : Form
    {
        public PictureBox ImagenDispositivo = new PictureBox();
        public Label TextoDescripcion = new Label();
        public ButtonRectangle BotonCancelar = new ButtonRectangle();

        public FormConnectDevice()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ClientSize = new Size(484, 551);
            ImagenDispositivo.SizeMode = PictureBoxSizeMode.Zoom;
            ImagenDispositivo.Bounds = new Rectangle(92, 30, 300, 220);
            TextoDescripcion.Font = new Font("Source Sans Pro", 12);
            TextoDescripcion.ForeColor = Color.FromArgb(66, 66, 66);
            TextoDescripcion.TextAlign = ContentAlignment.MiddleCenter;
            TextoDescripcion.Bounds = new Rectangle(20, 270, 444, 120);
            BotonCancelar.Text = Language.rm.GetString("Cancelar");
            BotonCancelar.Font = new Font("Source Sans Pro", 12);
            BotonCancelar.Bounds = new Rectangle(117, 420, 250, 50);
            this.Controls.Add(ImagenDispositivo);
            this.Controls.Add(TextoDescripcion);
            this.Controls.Add(BotonCancelar);
        }
    }
}
