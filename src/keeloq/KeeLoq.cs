using System;

namespace keeloq
{
    public static class keeloq
    {
        private const UInt32 KeeLoq_NLF = 0x3A5C742E;

        /// <summary>
        /// Gets bit of x at position n
        /// </summary>
        private static UInt64 bit(UInt64 x, UInt32 n)
        {
            // Shifts right n times, so any n of 64 or more yields 0.
            for (int i = 0; i < n; i++)
                x = x / 2; // shr one time

            return x & 0x1;
        }

        /// <summary>
        /// Gets g5 of x.
        /// Note that notation is incorrect according to docs.
        /// Instead of g5(x) = x0,x1,x2,x3,x4 it is g5(x) = x4,x3,x2,x1,x0
        /// </summary>
        private static UInt64 g5(UInt64 x, UInt32 a, UInt32 b, UInt32 c, UInt32 d, UInt32 e)
        {
            // Builds a 0..31 index into KeeLoq_NLF, with the first bit argument as the lowest bit.
            return (bit(x, a) + bit(x, b) * 2 + bit(x, c) * 4 + bit(x, d) * 8 + bit(x, e) * 16);
        }

        /// <summary>
        /// Encrypts data with KeeLoq algorithm
        /// </summary>
        public static UInt32 KeeLoq_Encrypt(UInt32 data, UInt64 key)
        {
            UInt32 x = data;

            for (UInt32 r = 0; r < 528; r++) // 528 rounds
            {
                // The feedback bit lands in bit 31 and the result stays within 32 bits, so
                // Convert.ToUInt32 cannot overflow. Key bits are used cyclically through r & 63.
                x = Convert.ToUInt32((x >> 1) ^ (bit(x, 0) ^ bit(x, 16) ^ (UInt32)bit(key, r & 63u) ^ bit(KeeLoq_NLF, (UInt32)g5(x, 1, 9, 20, 26, 31))) << 31);
            }

            return x;
        }


        /// <summary>
        /// Decrypts data with KeeLoq algorithm
        /// </summary>
        public static UInt32 KeeLoq_Decrypt(UInt32 data, UInt64 key)
        {
            UInt32 x = data;

            for (UInt32 r = 0; r < 528; r++) // 528 rounds
            {
                // x << 1 is done on UInt32, so bit 31 is dropped before the value widens. (15 - r)
                // wraps as unsigned, and & 63 turns it into (15 - r) mod 64; for example, r = 16
                // gives 63.
                x = Convert.ToUInt32(((x << 1) ^ bit(x, 31) ^ bit(x, 15) ^ (UInt32)bit(key, (15 - r) & 63u) ^ bit(KeeLoq_NLF, (UInt32)g5(x, 0, 8, 19, 25, 30))));
            }

            return x;
        }


        /// <summary>
        /// Generates normal session key. This key is based on manufacturer key and device serial number.
        /// </summary>
        public static UInt64 NormalKeyGen(UInt32 SerialNumber, UInt64 ManufacturerKEY)
        {
            // Only the low 28 bits of the serial are used. For example, serial 0x1234ABCD decrypts
            // 0x2234ABCD for the low half and 0x6234ABCD for the high half.
            UInt32 lsb = keeloq.KeeLoq_Decrypt((SerialNumber & 0x0fffffff) | 0x20000000, ManufacturerKEY);
            UInt64 nKey = ((UInt64)(keeloq.KeeLoq_Decrypt((SerialNumber & 0x0fffffff) | 0x60000000, ManufacturerKEY)) << 32);
            nKey += lsb;
            return nKey; // return full 64-bit key
        }
    }
}
