/*
 * Shared static colours for the UI: a main green with pressed and selected shades, and greys for
 * the side menu and for text.
 */
using System.Drawing;

namespace BrileTro
{
    class Colors
    {
        /// <summary>
        /// These RGB values match the BackColor the designer gives the ButtonRounded controls.
        /// </summary>
        public static Color VerdePrincipal = Color.FromArgb(163, 192, 41);
        public static Color VerdePulsado = Color.FromArgb(118, 140, 29);
        public static Color VerdeSeleccionado = Color.FromArgb(182, 202, 103);
        public static Color colorGrisMenuLateral = Color.FromArgb(230, 230, 230);
        public static Color colorGrisMenuLateralSelected = Color.FromArgb(120, 120, 120);
        public static Color colorGrisTexto = Color.FromArgb(160, 160, 160);
        public static Color colorGrisTextoResaltado = Color.FromArgb(66, 66, 66);
    }
}
