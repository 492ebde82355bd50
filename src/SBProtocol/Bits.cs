/*
 * Sets, clears or tests the bits of a byte mask that a Flag value selects. The flag is cast to
 * byte, so only its low eight bits count.
 */
using Abacus.Common;

namespace SBProtocol
{
    public class Bits
    {
        public static byte SetOn(byte Mask, Flag flg)
        {
            Mask |= (byte)flg;
            return Mask;
        }
        public static byte SetOff(byte Mask, Flag flg)
        {
            Mask &= (byte)~(byte)flg;
            return Mask;
        }
        public static byte SetBit(byte Mask, Flag flg, bool On_Off)
        {
            if (On_Off)
            {
                Mask = SetOn(Mask, flg);
            }
            else
            {
                Mask = SetOff(Mask, flg);
            }
            return Mask;
        }
        public static bool IsSetOn(byte Mask, Flag flg)
        {
            // True if any bit of the flag is on, not only when all of them are.
            Mask &= (byte)flg;
            return Mask > 0;
        }
    }
}
