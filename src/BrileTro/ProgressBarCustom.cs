using System.Drawing;
using System.Windows.Forms;

namespace BrileTro
{
    /// <summary>
    /// Flat progress bar: BackColor is the track and the filled part is drawn in the main green.
    /// </summary>
    public class ProgressBarCustom : Control
    {
        private double progreso;

        public ProgressBarCustom()
        {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// tantoPorUno goes from 0 to 1; values outside are shown as empty or full.
        /// </summary>
        public void actualizarProgreso(double tantoPorUno)
        {
            progreso = tantoPorUno < 0 ? 0 : tantoPorUno > 1 ? 1 : tantoPorUno;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush relleno = new SolidBrush(Colors.VerdePrincipal))
                e.Graphics.FillRectangle(relleno, 0, 0, (int)(Width * progreso), Height);
        }
    }
}
