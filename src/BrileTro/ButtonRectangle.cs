/*
 * Draws a button as a filled rounded shape whose fill and text brush depend on whether it is
 * pressed, and clips the control to that same shape. The paint handler builds the path from the
 * current size, fills it, outlines it, draws centred text and assigns the path to Region. Mouse
 * press and release toggle the pressed flag and BackColor. Focus entry and exit switch BackColor
 * between the hover and button colours. cambiarColor replaces the colours and brushes that these
 * steps use.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace BrileTro
{
    public class ButtonRectangle : Control
    {
        private SolidBrush borderBrush;
        private SolidBrush textBrush;
        private SolidBrush greyBrush;
        private Rectangle borderRectangle;
        /// <summary>
        /// True between mouse down and mouse up; while painting it selects colorClicked and
        /// textBrush.
        /// </summary>
        private bool active;
        private Color colorHover = ColorTranslator.FromHtml("#E5E5E5");
        private Color colorButton = ColorTranslator.FromHtml("#A3C029");
        private Color colorClicked = ColorTranslator.FromHtml("#D7DD5F");
        private Color colorBorde = ColorTranslator.FromHtml("#A3C029");
        private Color colorTexto = ColorTranslator.FromHtml("#333");
        private Color colorTextoHover = ColorTranslator.FromHtml("#333");

        public override Cursor Cursor { get; set; } = Cursors.Hand;
        public float BorderThickness { get; set; } = 4;
        StringFormat stringFormat = new StringFormat();

        public ButtonRectangle()
        {
            borderBrush = new SolidBrush(colorBorde);
            textBrush = new SolidBrush(colorTexto);
            greyBrush = new SolidBrush(colorTextoHover);

            this.stringFormat.Alignment = StringAlignment.Center;
            this.stringFormat.LineAlignment = StringAlignment.Center;

            Paint += CustomButton_Paint;

            BackColor = ColorTranslator.FromHtml("#A3C029");
            
        }


        /// <summary>
        /// colorBoton becomes the resting fill, the border brush and BackColor; colorFuenteClicked
        /// is the text colour while pressed and colorFuente otherwise.
        /// </summary>
        public void cambiarColor(Color colorBoton, Color colorClicked, Color colorFuente, Color colorFuenteClicked)
        {
            this.colorButton = colorBoton;
            this.colorClicked = colorClicked;
            BackColor = colorBoton;

            borderBrush = new SolidBrush(colorBoton);
            textBrush = new SolidBrush(colorFuenteClicked);
            greyBrush = new SolidBrush(colorFuente);
        }

        private void CustomButton_Paint(object sender, PaintEventArgs e)
        {
            
            borderRectangle = new Rectangle(0, 0, Width, Height);

            GraphicsPath graphicsPath = rounded_rectangle_path(0, 0, Width, Height);
            // The fill follows the pressed flag, not BackColor.
            e.Graphics.FillPath(new SolidBrush(active ? colorClicked : colorButton), graphicsPath);
            // The pen is centred on the path, so part of its 10-pixel width falls outside the
            // shape that is given to Region below.
            e.Graphics.DrawPath(new Pen(borderBrush, 10), graphicsPath);
            e.Graphics.DrawString(Text, Font, active ? textBrush : greyBrush, borderRectangle, stringFormat);
            Region = new Region(graphicsPath);
        }

        /// <summary>
        /// Builds a closed figure of four quarter arcs whose diameter is two thirds of the shorter
        /// side. For 150 by 45, x and y become 1, width 149 and height 44, the diameter is Round(44
        /// / 1.5) = 29, and the lower right arc's box starts at (121, 16).
        /// </summary>
        private GraphicsPath rounded_rectangle_path(int x, int y, int width, int height)
        {
            // How big will our circles be?
            int circle_size = 0;

            // Make the rounded rectangle path.
            GraphicsPath path = new GraphicsPath();

            // Move slightly into the rectangle so we won't
            // fall off the edge.
            x++;
            y++;
            // Because x and y moved by one, shrinking by one keeps the right and bottom edges at
            // the original Width and Height.
            width--;
            height--;

            // Figure out the circle size.
            circle_size = System.Math.Min(width, height);
            circle_size = (int)System.Math.Round(circle_size / 1.5f);

            // Start the figure.
            path.StartFigure();

            // The lower right corner.
            path.AddArc(x + width - circle_size,
                y + height - circle_size,
                circle_size, circle_size, 0, 90);

            // The lower left corner.
            path.AddArc(x, y + height - circle_size,
                circle_size, circle_size, 90, 90);

            // The upper left corner.
            path.AddArc(x, y, circle_size, circle_size, 180, 90);

            // The upper right corner.
            path.AddArc(
                x + width - circle_size, y, circle_size, circle_size, 270, 90);

            // Close the path.
            path.CloseAllFigures();

            return path;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.BackColor = colorClicked;
            active = true;


            
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.BackColor = colorButton;
            active = false;
            
        }

        /// <summary>
        /// Enter and Leave follow keyboard focus, not the mouse pointer.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            this.BackColor = colorHover;
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            this.BackColor = colorButton;
        }
    }
}
