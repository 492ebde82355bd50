/*
 * Plain texts shared by the device parsing code, the wait dialogs and the image folders. The tags
 * are what a counter's report holds: Total_Start_Tag and Density_Start_Tag end its lines, a row is
 * two fields joined by "%%", and the report ends with ESC 'm'.
 */
namespace DataEngine
{
    public static class Constants
    {
        // Wait dialog (BaseAsyncGUI)
        public const string Canceled_ = "Canceled";
        public const string PercentComplete_FORMAT = "{0}% complete";
        public const string Operation_complete = "Operation complete";
        public const string TitleText = "{0}";
        public const string Exception_Occurred = "Exception occurred: ";
        public const string StackTrace_is = " Stack trace is: ";

        // Counter report (BasePrtComms)
        public const string Total_Start_Tag = "\r\n";
        public const string Density_Start_Tag = "\n";
        public const string Barcodes_Found_Tag = "BARCODES FOUND";
        public const string Barcode_Start_Tag = "BARCODE LIST";
        public const string Counting_Start_Tag = "COUNTING";
        public const string Note_Count_Start_Tag = "NOTE COUNT";
        public const string Deno = "DENO";

        // Serial link messages (BasePrtComms)
        public const string Bytes_should_arrive_in_quick_succession_quickly = "Bytes should arrive in quick succession";
        public const string Error_in_accessing_SeriPort = "Error in accessing serial port: ";
        public const string Generic_Exception_ReceiveData = "Exception in ReceiveData: ";
        public const string Error_in_communication_ = "Error in communication: ";
        public const string Exception_in_Timer = "Exception in timer: ";
        public const string Conversion_error_byte_buffer_is_corrupt = "Conversion error: byte buffer is corrupt";
        public const string Conversion_Exception = "Conversion exception: ";
        public const string Error_opening_serial_port = "Error opening serial port: ";

        // Ticket images (Util) and barcode icons (BarcodeContainer)
        public const string ImageDir = "Images";
        public const string BMP_ = ".bmp";
        public const string JPG_ = ".jpg";
        public const string _0 = "0";
        public const string _1 = "1";
        public const string B = "B";
    }
}
