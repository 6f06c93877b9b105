/*
 * Draws a side-menu entry as a fixed-size control. An active flag picks the text brush, and the
 * control is clipped to a rounded rectangle rebuilt on every paint. A mouse press sets the flag
 * and the selected background. changeState sets or clears both and forces a repaint, so callers
 * use it to deselect entries.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BrileTro
{
    class ButtonMenuLateral : Control
    {
        private SolidBrush borderBrush;
        private SolidBrush textBrush;
        private SolidBrush greyBrush;
        private Rectangle borderRectangle;
        /// <summary>
        /// Picks the text brush in the paint handler: textBrush when true, greyBrush when false.
        /// </summary>
        private bool active;
        public string nombre;

        public override Cursor Cursor { get; set; } = Cursors.Hand;
        public float BorderThickness { get; set; } = 2;
        /// <summary>
        /// Centred on both axes, so DrawString puts the text in the middle of the full client
        /// rectangle.
        /// </summary>
        StringFormat stringFormat = new StringFormat();

        public ButtonMenuLateral()
        {
            borderBrush = new SolidBrush(ColorTranslator.FromHtml("#FFF"));
            textBrush = new SolidBrush(ColorTranslator.FromHtml("#FFF"));
            greyBrush = new SolidBrush(ColorTranslator.FromHtml("#333"));

            this.stringFormat.Alignment = StringAlignment.Center;
            this.stringFormat.LineAlignment = StringAlignment.Center;

            Paint += CustomButton_Paint;

            BackColor = Colors.colorGrisMenuLateral;
            Size = new Size(235, 50);
            Font = new Font("Source Sans Pro", 12);
            Text = nombre;
        }

        /// <summary>
        /// Keeps the public nombre field and the drawn Text in step.
        /// </summary>
        public void setNombre(string nombre)
        {
            this.nombre = nombre;
            Text = nombre;
        }

        public void cambiarColorTexto(Color color)
        {
            ForeColor = color;
        }

        /// <summary>
        /// Draws the border and text, then replaces Region with a figure of four arcs, each 30
        /// pixels across. At the default 235 by 50 size the right arcs start at x 205 and the
        /// bottom arcs at y 20, so each corner is rounded with a 15-pixel radius.
        /// </summary>
        private void CustomButton_Paint(object sender, PaintEventArgs e)
        {
            borderRectangle = new Rectangle(0, 0, Width, Height);
            e.Graphics.DrawRectangle(new Pen(borderBrush, BorderThickness), borderRectangle);
            e.Graphics.DrawString(Text, Font, active ? textBrush : greyBrush, borderRectangle, stringFormat);
            GraphicsPath graph = new GraphicsPath();
            graph.AddArc(borderRectangle.X, borderRectangle.Y,
                        30, 30, 180, 90);
            graph.AddArc(borderRectangle.X + borderRectangle.Width - 30,
                             borderRectangle.Y, 30, 30, 270, 90);
            graph.AddArc(borderRectangle.X + borderRectangle.Width - 30,
                 borderRectangle.Y + borderRectangle.Height - 30, 30, 30,
                 0, 90);
            graph.AddArc(borderRectangle.X,
                 borderRectangle.Y + borderRectangle.Height - 30,
                 30,
                 30, 90, 90);
            graph.CloseFigure();
            // The figure is closed from the last arc back to the first, and the Region fills it.
            // Pixels outside the corners are clipped.
            Region = new Region(graph);

        }

        public void changeState(bool activate)
        {
            this.active = activate;
            // The background follows the state, and the text is drawn again in its brush.
            BackColor = activate ? Colors.colorGrisMenuLateralSelected : Colors.colorGrisMenuLateral;
            Invalidate();
        }

        /// <summary>
        /// Unlike changeState, this does not call Invalidate itself.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.BackColor = Colors.colorGrisMenuLateralSelected;
            // Pressing marks the item active, and only changeState clears it again, with its
            // background.
            active = true;
        }
    }
}
