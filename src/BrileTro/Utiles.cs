/*
 * Picks an embedded image resource to show for a device, from identifiers given as hexadecimal
 * strings. Each method parses its strings in base 16, compares them with the
 * Constantes.IDENTIFICADOR codes and returns a resource, with a fallback image when nothing
 * matches. The methods share no state and can be called in any order.
 */
using System;
using JaltaRia;

namespace BrileTro
{
    class Utiles
    {
        /// <summary>
        /// Only the product code is compared; text that is not hexadecimal makes Convert.ToInt32
        /// throw FormatException before any image is returned.
        /// </summary>
        public static System.Drawing.Image getImagenKard(String producto,String modelo,String versionHardware) {

            if(Convert.ToInt32(producto, 16) == (int)Constantes.IDENTIFICADOR.PRODUCTO_KARD) {

                return Properties.Resources.norrivanKard;

            } else if (Convert.ToInt32(producto, 16) == (int)Constantes.IDENTIFICADOR.PRODUCTO_UKARD)
            {
                return Properties.Resources.uKardDevice;

            } else {

                // Unknown product codes fall back to the same image as PRODUCTO_KARD.
                return Properties.Resources.norrivanKard;

            }
        }
        
        public static System.Drawing.Image getImagenReceptor(String modelo, String versionHardware)
        {

            // Model and hardware version must both match; for example, versionHardware "02" parses
            // to 2 and selects this image, while "01" falls through to the next branch.
            if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_RXPLUG && Convert.ToInt32(versionHardware, 16) == 2 )
            {

                return Properties.Resources.receptorRXPLUG;

            }
            else if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_RXPLUG && Convert.ToInt32(versionHardware, 16) == 1)
            {

                return Properties.Resources.receptorRXPLUG1V;

            }
            else if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_SMART && Convert.ToInt32(versionHardware, 16) == 2)
            {

                return Properties.Resources.receptorSmart2;
            }
            else if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_RFID_READER)
            {
                // MODELO_RFID_READER matches on the model alone, whatever the hardware version.
                return Properties.Resources.rfidreceiver_26;
            }
            else
            {

                // Any other combination, such as MODELO_SMART with version 1, gets the RXPLUG
                // version 1 image.
                return Properties.Resources.receptorRXPLUG1V;
            }
        }
        /// <summary>
        /// Uses the same checks, order and fallback as getImagenReceptor, so both return the same
        /// image for the same input.
        /// </summary>
        public static System.Drawing.Image getImagenTrasera(String modelo, String versionHardware)
        {
            if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_RXPLUG && Convert.ToInt32(versionHardware, 16) == 2)
            {

                return Properties.Resources.receptorRXPLUG;

            }
            else if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_RXPLUG && Convert.ToInt32(versionHardware, 16) == 1)
            {

                return Properties.Resources.receptorRXPLUG1V;

            }
            else if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_SMART && Convert.ToInt32(versionHardware, 16) == 2)
            {

                return Properties.Resources.receptorSmart2;
            }
            else if (Convert.ToInt32(modelo, 16) == (int)Constantes.IDENTIFICADOR.MODELO_RFID_READER)
            {
                return Properties.Resources.rfidreceiver_26;
            }
            else
            {

                return Properties.Resources.receptorRXPLUG1V;
            }
        }
    }
}
