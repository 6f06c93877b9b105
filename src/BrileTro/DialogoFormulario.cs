/*
 * Lays controls out from top to bottom using a running y cursor, siguienteY. Each agregarCampo
 * advances the cursor and regrows the client height to match. Subclasses add all their fields
 * first and then call agregarBotones once, because the buttons are placed at the cursor's position
 * at the moment of that call. Buttons act by setting DialogResult, which closes the dialog when it
 * is shown modally.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Data dialog in the look of ModificarNombreAcceso: white, a bold caption over each field,
    /// and a row of buttons under the last one.
    /// </summary>
    public class DialogoFormulario : Form
    {
        private int siguienteY = 19;

        protected DialogoFormulario(string titulo)
        {
            this.Text = titulo;
            this.BackColor = Color.White;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(552, 40);
        }

        protected T agregarCampo<T>(string etiqueta, T control, int alto) where T : Control
        {
            Label label = new Label();
            label.Text = etiqueta;
            label.Font = new Font("Source Sans Pro", 12f, FontStyle.Bold);
            label.Bounds = new Rectangle(31, siguienteY, 476, 28);
            control.Font = new Font("Source Sans Pro", 12f);
            control.Bounds = new Rectangle(35, siguienteY + 32, 482, alto);
            this.Controls.Add(label);
            this.Controls.Add(control);
            // Each field takes 32 for its caption, its own height and a 12 gap; a 26-high text box
            // moves the cursor by 70, for example from 19 to 89.
            siguienteY += 32 + alto + 12;
            // The height is the cursor plus 60, which leaves room for the 39-high button row
            // placed 6 below the cursor.
            this.ClientSize = new Size(552, siguienteY + 60);
            return control;
        }

        protected TextBox agregarCampo(string etiqueta, string valor)
        {
            return agregarCampo(etiqueta, new TextBox { Text = valor }, 26);
        }

        /// <summary>
        /// Buttons are laid left to right, in the order given, under the fields.
        /// </summary>
        protected void agregarBotones(params ButtonRectangle[] botones)
        {
            // Splits the 482-wide field width into equal buttons with 12-pixel gaps; three buttons
            // get (482 - 24) / 3 = 152 each. An empty call divides by zero.
            int ancho = (482 - 12 * (botones.Length - 1)) / botones.Length;
            for (int i = 0; i < botones.Length; i++)
            {
                botones[i].Font = new Font("Source Sans Pro", 12f);
                botones[i].Bounds = new Rectangle(35 + i * (ancho + 12), siguienteY + 6, ancho, 39);
                this.Controls.Add(botones[i]);
            }
        }

        protected ButtonRectangle crearBoton(string texto, System.EventHandler click)
        {
            ButtonRectangle boton = new ButtonRectangle();
            boton.Text = texto;
            boton.Click += click;
            return boton;
        }

        protected ButtonRectangle crearBotonCancelar()
        {
            return crearBoton(Language.rm.GetString("Cancelar"), (s, e) => this.DialogResult = DialogResult.Cancel);
        }
    }
}
