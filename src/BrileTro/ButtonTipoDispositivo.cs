/*
 * Composes a fixed 450×110 white tile with a zoomed picture on the left and a bold title over a
 * grey description on the right.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// A device kind to choose in a wizard: picture, name and description. Clicking anywhere on
    /// it raises its Click.
    /// </summary>
    public class ButtonTipoDispositivo : UserControl
    {
        public ButtonTipoDispositivo(string titulo, string descripcion, Image imagen)
        {
            // The picture spans x 5–105 and the text starts at x 115, leaving a 10-pixel gap; the
            // title and description both run 330 wide.
            this.Size = new Size(450, 110);
            this.BackColor = Color.White;
            this.Cursor = Cursors.Hand;
            this.Margin = new Padding(5);
            PictureBox imagenTipo = new PictureBox();
            imagenTipo.Image = imagen;
            imagenTipo.SizeMode = PictureBoxSizeMode.Zoom;
            imagenTipo.Bounds = new Rectangle(5, 5, 100, 100);
            Label labelTitulo = new Label();
            labelTitulo.Text = titulo;
            labelTitulo.Font = new Font("Source Sans Pro", 13, FontStyle.Bold);
            labelTitulo.Bounds = new Rectangle(115, 5, 330, 30);
            Label labelDescripcion = new Label();
            labelDescripcion.Text = descripcion;
            labelDescripcion.Font = new Font("Source Sans Pro", 9);
            labelDescripcion.ForeColor = Color.FromArgb(66, 66, 66);
            labelDescripcion.Bounds = new Rectangle(115, 38, 330, 67);
            // Child controls receive their own clicks, so each one forwards to the tile's OnClick;
            // otherwise only the bare margins would raise the tile's Click.
            foreach (Control parte in new Control[] { imagenTipo, labelTitulo, labelDescripcion })
            {
                parte.Click += (s, e) => this.OnClick(e);
                this.Controls.Add(parte);
            }
        }
    }
}
