using System.Drawing;

namespace BrileTro
{
    class Colors
    {
        /// <summary>
        /// Matches the buttons' designer colour literals, which won't follow edits here.
        /// </summary>
        public static Color VerdePrincipal = Color.FromArgb(163, 192, 41);
        public static Color VerdePulsado = Color.FromArgb(118, 140, 29);
        public static Color VerdeSeleccionado = Color.FromArgb(182, 202, 103);
    }
}
