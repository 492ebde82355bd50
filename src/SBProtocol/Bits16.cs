/*
 * Ushort bit helpers addressed by bit position, with the value last in the argument list, plus
 * byte-mask Flag helpers that work like those in Bits. ToggleBit reads the bit with CheckBit and
 * writes the opposite state with SetBitOnOff.
 */
using Abacus.Common;

namespace SBProtocol
{
    public class Bits16
    {

        public static ushort SetBitOnOff(ushort BitNum, bool NewState, ushort InpVal)
        {
            ushort mask = 1;
            // Shifted as an int and cut back to ushort, so BitNum 16 to 31 leaves a zero mask and
            // the value comes back unchanged. SetBitOnOff(3, true, 0) gives 8.
            mask <<= BitNum;

            if (!NewState)
            {
                InpVal = (ushort)(InpVal & (~mask));
            }
            else
            {
                InpVal = (ushort)(InpVal | (mask));
            }
            return InpVal;

        }
        public static ushort ToggleBit(ushort BitNum, ushort InpVal)
        {
            bool wasOn = CheckBit(BitNum, InpVal);
            return SetBitOnOff(BitNum, !wasOn, InpVal);
        }

        public static bool CheckBit(ushort BitNum, ushort InpVal)
        {
            ushort chkMask = 1;
            chkMask <<= BitNum;

            return ((InpVal & chkMask) > 0);
        }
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
            Mask &= (byte)flg;
            return Mask > 0;
        }
    }
}
