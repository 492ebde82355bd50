/*
 * Gets or sets a single bit by zero-based index in a byte or ushort, returning a new value instead
 * of changing the argument. BaseCommand's two-byte block helpers use the byte overloads.
 */
using System;
using Abacus.Common;

namespace SBProtocol
{
    public class ByteBitManipulation
    {
        
     

        public static bool GetBit(ushort byt, int index)
        {
            ushort chkBit = (ushort)(1 << index);
            return (byt & chkBit) != 0;
        }


        public static bool GetBit(byte byt, int index)
        {

            // create the mask

            // For an index of 8 or more the cast leaves a zero mask, so this returns false and the
            // byte SetBit returns its input unchanged.
            byte chkBit = (byte)(1 << index);



            return (byt & chkBit) != 0;
        }

        public static byte SetBit(byte byt, int index, bool value)
        {
            byte chkBit = (byte)(1 << index);
            if (value)
            {
                return (byte)(byt | chkBit);
            }
            return (byte)(byt & ~chkBit);
        }
        public static ushort SetBit(ushort byt, int index, bool value)
        {
            ushort chkBit = (ushort)(1 << index);
            if (value)
            {
                return (ushort)(byt | chkBit);
            }
            return (ushort)(byt & ~chkBit);
        }

        [Flags]
        public enum Flag : ushort
        {
            Clear = 0,
            Bit1 = 1,
            Bit2 = 2,
            Bit3 = 4,
            Bit4 = 8,
            Bit5 = 16,
            Bit6 = 32,
            Bit7 = 64,
            Bit8 = 128,
            Bit9 = 256,
            Bit10 = 512,
            Bit11 = 1024,
            Bit12 = 2048,
            Bit13 = 4096,
            Bit14 = 8192,
            Bit15 = 16384,
            Bit16 = 32768
        }
    }
}
