/*
 * Builds a fixed 460×200 message dialog with an icon, a message and a right-to-left button panel.
 * Each button sets DialogResult to the value it was given, which closes a modally shown dialog and
 * becomes ShowDialog's return value. The protected constructor can leave out the default Aceptar
 * button, so subclasses can add their own pair of buttons in order.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Message box in the program's look. tipo 0 is a success (check), 1 an error (cross) and 2
    /// a warning. The single button answers DialogResult.OK; the two-button dialogs add theirs
    /// with agregarBoton.
    /// </summary>
    public class DialogoPersonalizado : Form
    {
        private PictureBox imagen = new PictureBox();
        private Label labelMensaje = new Label();
        private FlowLayoutPanel panelBotones = new FlowLayoutPanel();

        /// <summary>
        /// The public constructor always adds a single Aceptar button that answers OK.
        /// </summary>
        public DialogoPersonalizado(int tipo, string mensaje) : this(tipo, mensaje, true)
        {
        }

        protected DialogoPersonalizado(int tipo, string mensaje, bool botonAceptar)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.BackColor = Color.White;
            this.ClientSize = new Size(460, 200);
            this.Text = "";

            // Any tipo other than 0 or 1 falls through to the warning icon, so both 2 and, for
            // example, 5 show it.
            imagen.Image = tipo == 0 ? Properties.Resources.check : tipo == 1 ? Properties.Resources.cross_gray : Properties.Resources.warning;
            imagen.SizeMode = PictureBoxSizeMode.Zoom;
            imagen.Location = new Point(20, 40);
            imagen.Size = new Size(64, 64);

            labelMensaje.Text = mensaje;
            labelMensaje.Font = new Font("Source Sans Pro", 11);
            labelMensaje.ForeColor = Color.FromArgb(66, 66, 66);
            labelMensaje.TextAlign = ContentAlignment.MiddleLeft;
            labelMensaje.Location = new Point(100, 15);
            labelMensaje.Size = new Size(345, 110);

            // The right-to-left flow puts the first button added rightmost; in the confirmation
            // dialog, Aceptar therefore stands to the right of Cancelar.
            panelBotones.FlowDirection = FlowDirection.RightToLeft;
            panelBotones.Location = new Point(10, 135);
            panelBotones.Size = new Size(440, 55);

            this.Controls.Add(imagen);
            this.Controls.Add(labelMensaje);
            this.Controls.Add(panelBotones);
            if (botonAceptar)
                agregarBoton(Language.rm.GetString("Aceptar"), DialogResult.OK);
        }

        /// <summary>
        /// Buttons are laid from the right: the first one added stands rightmost.
        /// </summary>
        protected void agregarBoton(string texto, DialogResult resultado)
        {
            ButtonRectangle boton = new ButtonRectangle();
            boton.Text = texto;
            boton.Size = new Size(140, 45);
            boton.Font = new Font("Source Sans Pro", 11);
            // Each lambda captures its own resultado, so two buttons in one dialog return
            // different values.
            boton.Click += (s, e) => this.DialogResult = resultado;
            panelBotones.Controls.Add(boton);
        }
    }
}
