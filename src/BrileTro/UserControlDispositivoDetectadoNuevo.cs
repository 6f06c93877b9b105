/*
 * A 422 by 200 white control holding a public picture box that the caller fills and a two-column
 * table. mostrarInfoDevice rebuilds the table from name and value pairs, with names in bold and
 * values in regular type.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// A detected device: its picture beside one row per pair of name and value.
    /// </summary>
    public class UserControlDispositivoDetectadoNuevo : UserControl
    {
        public PictureBox ImagenDispositivo = new PictureBox();
        private TableLayoutPanel tablaInfo = new TableLayoutPanel();

        public UserControlDispositivoDetectadoNuevo()
        {
            this.Size = new Size(422, 200);
            this.BackColor = Color.White;
            ImagenDispositivo.SizeMode = PictureBoxSizeMode.Zoom;
            ImagenDispositivo.Bounds = new Rectangle(10, 10, 150, 180);
            tablaInfo.ColumnCount = 2;
            tablaInfo.Bounds = new Rectangle(170, 10, 245, 180);
            this.Controls.Add(ImagenDispositivo);
            this.Controls.Add(tablaInfo);
        }

        public void mostrarInfoDevice(List<string[]> infoDevice)
        {
            // Clearing first means each call replaces the rows instead of adding to them. An empty
            // list leaves an empty table.
            tablaInfo.Controls.Clear();
            tablaInfo.RowCount = infoDevice.Count;
            for (int fila = 0; fila < infoDevice.Count; fila++)
            {
                for (int columna = 0; columna < 2; columna++)
                {
                    Label dato = new Label();
                    // Only the first two entries of each array are read, so extra entries are
                    // ignored. An array shorter than two throws IndexOutOfRangeException.
                    dato.Text = infoDevice[fila][columna];
                    dato.AutoSize = true;
                    dato.Font = new Font("Source Sans Pro", 10, columna == 0 ? FontStyle.Bold : FontStyle.Regular);
                    tablaInfo.Controls.Add(dato, columna, fila);
                }
            }
        }
    }
}
