/*
 * Stacks a fixed caption, a ProgressBarCustom and a percentage label in a 422 by 140 control.
 * setPercentage drives both the bar and the label from one fraction.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Progress of a device configuration: a caption, the bar and the percentage.
    /// </summary>
    public class UserControlProgress : UserControl
    {
        private Label labelTitulo = new Label();
        private ProgressBarCustom barra = new ProgressBarCustom();
        private Label labelPorcentaje = new Label();

        public UserControlProgress()
        {
            this.Size = new Size(422, 140);
            labelTitulo.Text = Language.rm.GetString("ConfigurandoDispositivo");
            labelTitulo.Font = new Font("Source Sans Pro", 12);
            labelTitulo.TextAlign = ContentAlignment.MiddleCenter;
            labelTitulo.Bounds = new Rectangle(0, 10, 422, 30);
            barra.BackColor = Color.FromArgb(220, 220, 220);
            barra.Bounds = new Rectangle(20, 55, 382, 20);
            labelPorcentaje.Font = new Font("Source Sans Pro", 12);
            labelPorcentaje.TextAlign = ContentAlignment.MiddleCenter;
            labelPorcentaje.Bounds = new Rectangle(0, 85, 422, 30);
            this.Controls.Add(labelTitulo);
            this.Controls.Add(barra);
            this.Controls.Add(labelPorcentaje);
        }

        /// <summary>
        /// porcentaje goes from 0 to 1.
        /// </summary>
        public void setPercentage(double porcentaje)
        {
            // The bar clamps its value to 0..1 but the label does not. For example, 0.456 shows
            // "46%" over a bar 45.6% full, while 1.2 shows "120%" over a full bar.
            barra.actualizarProgreso(porcentaje);
            labelPorcentaje.Text = (porcentaje * 100).ToString("0") + "%";
        }
    }
}
