using System;
using System.Linq;
using System.Text;
using System.Globalization;

namespace BrileTro
{
    class Utils
    {

        /// <summary>
        /// Método que busca una cadena dentro de otra cadena
        /// </summary>
        /// <param name="buscador">La cadena que vamos a utilizar como buscador</param>
        /// <param name="cadena">La cadena dentro de la cual buscamos</param>
        /// <returns>true en caso de que la encontremos y false en caso de que no</returns>
        public static bool contieneString(string buscador, string cadena)
        {

            // Both strings are upper-cased before accents are stripped, so the match ignores case.
            // An empty buscador always matches, and a null argument throws.
            buscador = Utils.RemoveDiacritics(buscador.ToUpper());
            cadena = Utils.RemoveDiacritics(cadena.ToUpper());

            if (cadena.Contains(buscador))
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// FormD splits "É" into "E" plus a combining accent. Dropping non-spacing marks leaves
        /// "E", and FormC then recomposes whatever is left.
        /// </summary>
        private static string RemoveDiacritics(string text)
        {
            string descompuesto = text.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();
            foreach (char caracter in descompuesto)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(caracter) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(caracter);
                }
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
