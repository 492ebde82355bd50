/*
 * Sets, clears or tests one bit of an int by position. Set(0, 3) gives 8, and Set with On false
 * falls back to Clear.
 */
namespace SBProtocol
{
    public static class Bit
    {
        public static bool IsOn(int Value, byte Bit)
        {
            return 0 != (Value & (1 << Bit));
        }
        public static int Set(int Value, byte Bit)
        {
            return Set(Value, Bit, true);
        }
        public static int Set(int Value, byte Bit, bool On)
        {
            return On ? Value | (1 << Bit) : Clear(Value, Bit);
        }
        public static int Clear(int Value, byte Bit)
        {
            return Value & ~(1 << Bit);
        }
    }
}
