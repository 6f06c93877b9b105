/*
 * Lays out a centred 60-pixel image over a wrapped, centred label of the message in a 422 by 160
 * control. Nothing is kept for later, so a new message needs a new control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Result message inside a wizard: tipo 1 is a success (check), 2 an error (cross).
    /// </summary>
    public class UserControlConfirmMessage : UserControl
    {
        public UserControlConfirmMessage(int tipo, string mensaje)
        {
            this.Size = new Size(422, 160);
            PictureBox imagen = new PictureBox();
            // Only tipo 1 gets the check. Type 2, and any other value, gets the cross.
            imagen.Image = tipo == 1 ? Properties.Resources.check : Properties.Resources.cross_gray;
            imagen.SizeMode = PictureBoxSizeMode.Zoom;
            imagen.Bounds = new Rectangle(181, 0, 60, 60);
            Label texto = new Label();
            texto.Text = mensaje;
            texto.Font = new Font("Source Sans Pro", 12);
            texto.ForeColor = Color.FromArgb(66, 66, 66);
            texto.TextAlign = ContentAlignment.MiddleCenter;
            texto.Bounds = new Rectangle(0, 65, 422, 95);
            this.Controls.Add(imagen);
            this.Controls.Add(texto);
        }
    }
}
