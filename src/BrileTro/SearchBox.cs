/*
 * A fixed 453 by 39 control with a search icon on the left and a text box beside it. The box is
 * public so that the owning screen can read its text and subscribe to its events.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Search field of the installation lists; the screen listens to textBoxBuscador.
    /// </summary>
    public class SearchBox : UserControl
    {
        public TextBox textBoxBuscador = new TextBox();
        private PictureBox icono = new PictureBox();

        public SearchBox()
        {
            this.Size = new Size(453, 39);
            icono.Image = Properties.Resources.search_device;
            icono.SizeMode = PictureBoxSizeMode.Zoom;
            icono.Bounds = new Rectangle(0, 4, 30, 30);
            textBoxBuscador.Font = new Font("Source Sans Pro", 12);
            textBoxBuscador.Bounds = new Rectangle(36, 6, 410, 28);
            // Anchored left and right, the box stretches with the control when the control is
            // resized, while the icon keeps its place.
            textBoxBuscador.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.Controls.Add(icono);
            this.Controls.Add(textBoxBuscador);
        }
    }
}
