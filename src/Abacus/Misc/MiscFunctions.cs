namespace Abacus.Misc
{
    public static class MiscFunctions
    {
        /// <summary>
        /// XML attribute names under which BitFlagWithAddress keeps its address and bit number.
        /// </summary>
        public static string AddressAttributeName = "Address";
        public static string BitNumberAttributeName = "BitNumber";
    }
}
