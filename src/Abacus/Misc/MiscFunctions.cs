namespace Abacus.Misc
{
    public static class MiscFunctions
    {
        /// <summary>
        /// XML attribute names under which BitFlagWithAddress keeps its address and bit number.
        /// </summary>
        public static string bronzenSourceStr6 = "Address";
        public static string bronzenSourceStr7 = "BitNumber";
    }
}
