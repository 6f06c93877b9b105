/*
 * Identifies devices by single bytes: each product has a product id and its own model bytes, and
 * three enums reuse some of those bytes so they can be compared as typed values. Model numbering
 * restarts for each product, so a model byte only has meaning once the product id is known. In the
 * model constants, the high nibble separates the HCS, TT and KODE groups (0x0_, 0x1_, 0x2_), and
 * the low nibble picks the variant within that group.
 */
using System;

namespace JaltaRia
{
    public static class Constantes
    {
        public const Byte NORRIVAN_RXPLUG_PRODUCT_ID = 0x00;
        /// <summary>
        /// 0x00 is both the RXPLUG product id and the first model of several products, so a zero
        /// byte has to be read as either a product byte or a model byte.
        /// </summary>
        public const Byte NORRIVAN_RXPLUG_MODEL_ENCHUFABLE_1_SAIDA_HCS = 0x00;
        public const Byte NORRIVAN_RXPLUG_MODEL_RELE_HCS = 0x01;
        public const Byte NORRIVAN_RXPLUG_MODEL_ENCHUFABLE_2_SAIDAS_HCS = 0x02;
        public const Byte NORRIVAN_RXPLUG_MODEL_ENCHUFABLE_1_SAIDA_TT = 0x10;
        public const Byte NORRIVAN_RXPLUG_MODEL_RELE_TT = 0x11;
        public const Byte NORRIVAN_RXPLUG_MODEL_ENCHUFABLE_2_SAIDAS_TT = 0x12;
        public const Byte NORRIVAN_RXPLUG_MODEL_ENCHUFABLE_1_SAIDA_KODE = 0x20;
        public const Byte NORRIVAN_RXPLUG_MODEL_RELE_KODE = 0x21;
        public const Byte NORRIVAN_RXPLUG_MODEL_ENCHUFABLE_2_SAIDAS_KODE = 0x22;
        public const Byte NORRIVAN_SMART2_PRODUCT_ID = 0x01;
        /// <summary>
        /// SMART2 models use the same layout as RXPLUG; for example, 0x12 is the TT group (high
        /// nibble 1) with three relays (low nibble 2).
        /// </summary>
        public const Byte NORRIVAN_SMART2_MODEL_1_RELE_HCS = 0x00;
        public const Byte NORRIVAN_SMART2_MODEL_2_RELES_HCS = 0x01;
        public const Byte NORRIVAN_SMART2_MODEL_3_RELES_HCS = 0x02;
        public const Byte NORRIVAN_SMART2_MODEL_4_RELES_HCS = 0x03;
        public const Byte NORRIVAN_SMART2_MODEL_1_RELE_TT = 0x10;
        public const Byte NORRIVAN_SMART2_MODEL_2_RELES_TT = 0x11;
        public const Byte NORRIVAN_SMART2_MODEL_3_RELES_TT = 0x12;
        public const Byte NORRIVAN_SMART2_MODEL_4_RELES_TT = 0x13;
        public const Byte NORRIVAN_SMART2_MODEL_1_RELE_KODE = 0x20;
        public const Byte NORRIVAN_SMART2_MODEL_2_RELES_KODE = 0x21;
        public const Byte NORRIVAN_SMART2_MODEL_3_RELES_KODE = 0x22;
        public const Byte NORRIVAN_SMART2_MODEL_4_RELES_KODE = 0x23;
        /// <summary>
        /// These product ids start at 0x20, which is also the value of the KODE model bytes, so
        /// only knowing which kind of byte is being read separates them.
        /// </summary>
        public const Byte NORRIVAN_RFID_READER_PRODUCT_ID = 0x20;
        public const Byte NORRIVAN_RFID_READER_MODEL_0 = 0x00;
        public const Byte NORRIVAN_RX_RFID_PRODUCT_ID = 0x21;
        public const Byte NORRIVAN_RX_RFID_MODEL_1_RELE = 0x00;
        public const Byte NORRIVAN_MICRO_KARD_PRODUCT_ID = 0x22;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_1 = 0x00;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_500 = 0x01;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_1000 = 0x02;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_2000 = 0x03;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_4000 = 0x04;
        /// <summary>
        /// The _S models 0x05 to 0x08 follow the 500 to 4000 models at 0x01 to 0x04, so the plain
        /// and _S forms of each capacity differ by 4.
        /// </summary>
        public const Byte NORRIVAN_MICRO_KARD_MODEL_500_S = 0x05;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_1000_S = 0x06;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_2000_S = 0x07;
        public const Byte NORRIVAN_MICRO_KARD_MODEL_4000_S = 0x08;

        /// <summary>
        /// Product ids as Utiles compares them.
        /// </summary>
        public enum IDENTIFICADOR
        {
            /// <summary>
            /// Members take the product-id bytes widened to int, so casting a received product byte
            /// gives the matching member; for example, 0x22 becomes PRODUCTO_UKARD.
            /// </summary>
            MODELO_RXPLUG = NORRIVAN_RXPLUG_PRODUCT_ID,
            MODELO_SMART = NORRIVAN_SMART2_PRODUCT_ID,
            MODELO_RFID_READER = NORRIVAN_RFID_READER_PRODUCT_ID,
            PRODUCTO_KARD = NORRIVAN_RX_RFID_PRODUCT_ID,
            PRODUCTO_UKARD = NORRIVAN_MICRO_KARD_PRODUCT_ID
        }
    }

    /// <summary>
    /// What a Kard receiver answers to the model request, as DeleteKard probes it: product 0x21,
    /// model 0x00 (NorrivanKardProgramming, ConfigurarKard and ReemplazarKard compare the same).
    /// </summary>
    public enum ESTADO : byte
    {
        /// <summary>
        /// This is the only member, so casting any byte other than 0x21 to ESTADO gives an unnamed
        /// value.
        /// </summary>
        LEC_CONFIGURACION = Constantes.NORRIVAN_RX_RFID_PRODUCT_ID
    }

    /// <summary>
    /// Its only member equals the one-relay RX_RFID model 0x00, which also makes it the default
    /// value of this enum.
    /// </summary>
    public enum CONFIGURATION_RESULT : byte
    {
        LECTOR_CORRECTO = Constantes.NORRIVAN_RX_RFID_MODEL_1_RELE
    }
}
