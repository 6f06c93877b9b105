using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// A device of an access as PantallaInstalacion lists it: picture by tipo (1 the Manager
    /// receiver, 0 a Kard device), name, access, occupied and total positions, and the buttons
    /// the screen wires to configure, replace and delete it.
    /// </summary>
    public class CuadroDispositivo : UserControl
    {
        // Buttons, as PantallaInstalacion's handlers read the device id from ((Button)sender).Tag.
        public Button BotonConfigurar = new Button();
        public Button BotonReemplazar = new Button();
        public Button BotonEliminar = new Button();

        public CuadroDispositivo(int tipo, string nombre, string instaladoEn, int ocupados, int numeroUsuarios, int idDispositivo)
        {
            this.Size = new Size(300, 300);
            this.BackColor = Color.White;
            this.Margin = new Padding(10);
            this.Tag = idDispositivo;

            PictureBox imagen = new PictureBox();
            imagen.Image = tipo == 1 ? Properties.Resources.receptoreKode : Properties.Resources.norrivanKard;
            imagen.SizeMode = PictureBoxSizeMode.Zoom;
            imagen.Bounds = new Rectangle(75, 10, 150, 100);
            this.Controls.Add(imagen);

            string[] lineas = { nombre, Language.rm.GetString("InstaladoEn") + " " + instaladoEn, Language.rm.GetString("Usuarios") + ": " + ocupados + " / " + numeroUsuarios };
            for (int i = 0; i < lineas.Length; i++)
            {
                Label linea = new Label();
                linea.Text = lineas[i];
                linea.Font = new Font("Source Sans Pro", 10, i == 0 ? FontStyle.Bold : FontStyle.Regular);
                linea.TextAlign = ContentAlignment.MiddleCenter;
                linea.Bounds = new Rectangle(5, 115 + i * 25, 290, 25);
                this.Controls.Add(linea);
            }

            Button[] botones = { BotonConfigurar, BotonReemplazar, BotonEliminar };
            string[] textos = { "Configurar", "Reemplazar", "Eliminar" };
            for (int i = 0; i < botones.Length; i++)
            {
                botones[i].Text = Language.rm.GetString(textos[i]);
                botones[i].Font = new Font("Source Sans Pro", 9);
                botones[i].FlatStyle = FlatStyle.Flat;
                botones[i].FlatAppearance.BorderSize = 0;
                botones[i].BackColor = Colors.VerdePrincipal;
                botones[i].Bounds = new Rectangle(8 + i * 96, 200, 90, 40);
                this.Controls.Add(botones[i]);
            }
        }
    }
}
