/*
 * Draws a button whose Region is a capsule: two half circles as wide as the control is high,
 * joined by straight edges. The paint handler draws a border and centred text, then rebuilds the
 * Region from the current size. Mouse enter and leave swap BackColor and ForeColor. Press and
 * release set BackColor and the flag that picks the text brush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BrileTro
{
    public class ButtonRounded : Control
    {
        private SolidBrush borderBrush;
        private SolidBrush textBrush;
        private SolidBrush greyBrush;
        private Rectangle borderRectangle;
        private bool active;
        

        public override Cursor Cursor { get; set; } = Cursors.Hand;
        public float BorderThickness { get; set; } = 2;
        StringFormat stringFormat = new StringFormat();

        public ButtonRounded()
        {
            borderBrush = new SolidBrush(Colors.VerdePrincipal);
            textBrush = new SolidBrush(ColorTranslator.FromHtml("#333"));
            greyBrush = new SolidBrush(ColorTranslator.FromHtml("#333"));

            this.stringFormat.Alignment = StringAlignment.Center;
            this.stringFormat.LineAlignment = StringAlignment.Center;

            Paint += CustomButton_Paint;

            BackColor = Colors.VerdePrincipal;
           
        }

        /// <summary>
        /// All four arc boxes are Height pixels square and start at the top, so the right pair
        /// forms one half circle and the left pair another. For 120 by 40, the left box sits at x 0
        /// and the right box at x 80, so the curves end at x 20 and x 100, leaving an 80-pixel
        /// straight run between them.
        /// </summary>
        private void CustomButton_Paint(object sender, PaintEventArgs e)
        {
            
            borderRectangle = new Rectangle(0, 0, Width, Height);
            e.Graphics.DrawRectangle(new Pen(borderBrush, BorderThickness), borderRectangle);
            e.Graphics.DrawString(Text, Font, active ? textBrush : greyBrush, borderRectangle, stringFormat);
            GraphicsPath graph = new GraphicsPath();
            graph.AddArc(borderRectangle.X, borderRectangle.Y,
                        borderRectangle.Height, borderRectangle.Height, 180, 90);
            graph.AddArc(borderRectangle.X + borderRectangle.Width - borderRectangle.Height,
                             borderRectangle.Y, borderRectangle.Height, borderRectangle.Height, 270, 90);
            graph.AddArc(borderRectangle.X + borderRectangle.Width - borderRectangle.Height,
                 borderRectangle.Y, borderRectangle.Height, borderRectangle.Height,
                 0, 90);
            graph.AddArc(borderRectangle.X,
                 borderRectangle.Y,
                 borderRectangle.Height,
                 borderRectangle.Height, 90, 90);
            // GraphicsPath joins consecutive arcs with straight lines, which give the top and
            // bottom edges; closing links the last arc's end back to the first arc's start.
            graph.CloseFigure();
            Region = new Region(graph);

        }


        /// <summary>
        /// Only the text brush follows the flag; the pressed background comes from BackColor.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.BackColor = ColorTranslator.FromHtml("#CCC");
            active = true;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.BackColor = Colors.VerdePrincipal;
            active = false;
            
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.BackColor = Colors.VerdeSeleccionado;
            ForeColor = Color.White;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.BackColor = Colors.VerdePrincipal;
            ForeColor = ColorTranslator.FromHtml("#333");
        }
    }
}
