/*
 * Defines small integer codes for the radio variants of two remote-key families and a key-type
 * selector.
 */
using JaltaRia;

namespace BrileTro
{
    static class Mandos
    {
        public const int MULTI433 = 1;
        public const int MULTI868 = 2;
        public const int MULTI2018_433 = 3;
        public const int MULTI2018_868 = 4;

        /// <summary>
        /// These reuse 1 to 4 from the MULTI group, so a number alone cannot tell the families
        /// apart without a key kind.
        /// </summary>
        public const int SIMPLY433 = 1;
        public const int SIMPLY868 = 2;
        public const int SIMPLY2018_433 = 3;
        public const int SIMPLY2018_868 = 4;
    }

    static class TipoLlave
    {
        public const int TARJETA = 0;
        public const int MULTI = 1;
        public const int SIMPLY = 2;
    }
}
