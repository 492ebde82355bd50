namespace DataEngine
{
    /// <summary>
    /// Texts of the clearances window's messages.
    /// </summary>
    public static class LanguageString
    {
        public const string Exception = "Exception: ";
        public const string StackTrace = " Stack trace: ";
        public const string Are_you_sure = "Are you sure?";
        public const string Remove_report = "Remove the selected report?";
    }
}
