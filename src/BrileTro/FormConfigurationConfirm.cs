using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Last screen of a device wizard. resultado 0 is a finished configuration, 1 an error whose
    /// code tipoError chooses the message (3 positions not written, 4 cancelled, 9 device not
    /// configured, any other a programming error). tipoDispositivo chooses the picture: 1 the
    /// Manager receiver, 2 the MicroKard, otherwise the Kard receiver. The step class closes the
    /// wizard from ButtonSalir.
    /// </summary>
    public class FormConfigurationConfirm : Form
    {
        public ButtonRectangle ButtonSalir = new ButtonRectangle();

        public FormConfigurationConfirm(int resultado, int tipoError, int tipoDispositivo)
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ClientSize = new Size(484, 551);

            PictureBox imagenDispositivo = new PictureBox();
            imagenDispositivo.Image = tipoDispositivo == 1 ? Properties.Resources.receptoreKode : tipoDispositivo == 2 ? Properties.Resources.uKardDevice : Properties.Resources.kardReceiver;
            imagenDispositivo.SizeMode = PictureBoxSizeMode.Zoom;
            imagenDispositivo.Bounds = new Rectangle(92, 30, 300, 200);

            UserControlConfirmMessage mensaje = new UserControlConfirmMessage(resultado == 0 ? 1 : 2, resultado == 0 ? Language.rm.GetString("ReceptorConfiguradoCorrectamente") : mensajeError(tipoError));
            mensaje.Location = new Point((484 - mensaje.Width) / 2, 250);

            ButtonSalir.Text = Language.rm.GetString("Salir");
            ButtonSalir.Font = new Font("Source Sans Pro", 12);
            ButtonSalir.Bounds = new Rectangle(117, 440, 250, 50);

            this.Controls.Add(imagenDispositivo);
            this.Controls.Add(mensaje);
            this.Controls.Add(ButtonSalir);
        }

        private static string mensajeError(int tipoError)
        {
            switch (tipoError)
            {
                case 3:
                    return Language.rm.GetString("ReceptorVariosErrores");
                case 4:
                    return Language.rm.GetString("ProgramacionCancelada");
                case 9:
                    return Language.rm.GetString("ReceptorNoConfigurado");
                default:
                    return Language.rm.GetString("ErrorProgramandoReceptor") + " (" + tipoError + ")";
            }
        }
    }
}
