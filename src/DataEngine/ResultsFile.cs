namespace DataEngine
{
    /// <summary>
    /// Markers in an ML2V counter's result lines: the denomination table starts after the head
    /// line, each row reads "$ 20 x 5" (denomination and count between the delimiters), and the
    /// batch total line ends it.
    /// </summary>
    public static class ResultsFile
    {
        public const string __HeadToken = "DENOMINATION";
        public const string _BatchTotalToken = "BATCH TOTAL";
        public const string __BatchTotalToken = "TOTAL";
        public const string __delimitertoken = " ";
    }
}
