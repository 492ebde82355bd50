// Stand-in for the LIDIX sorting counter SDK (LDX), data classes: the log interface, the enums the
// program uses, the sensor snapshot, a ticket image with its OCR number and one counted item.
using System;
using System.Collections.Generic;
using System.IO;

namespace LDX.SRC.DataClasses
{
    /// <summary>
    /// Numbers match the program's MessClass (Info 0, Warning 1, Error 2, Debug 3), which it casts to.
    /// </summary>
    public enum MessageLevel
    {
        Info = 0,
        Warning = 1,
        Error = 2,
        Debug = 3
    }

    public interface ILogLDX
    {
        void SendAsync(MessageLevel level, string message);
    }

    public enum LDXImageFormat
    {
        BMP,
        JPG
    }

    /// <summary>
    /// Which stacker takes the tickets; the program casts its setting (0 none, 1, 2) to this.
    /// </summary>
    public enum TicketStackerOptions
    {
        Ticket_NA = 0,
        Ticket_Stacker1 = 1,
        Ticket_Stacker2 = 2
    }

    public enum Stackers
    {
        Ticket_Stacker = 0,
        Note_Stacker = 1,
        Stacker1 = Ticket_Stacker
    }

    /// <summary>
    /// S1 watches the ticket stacker, S2 the note stacker, S39 the end of a batch.
    /// </summary>
    public enum Sensor
    {
        S1 = 1,
        S2 = 2,
        S39 = 39
    }

    /// <summary>
    /// A snapshot of the machine's sensors: which ones read cleared.
    /// </summary>
    public class LAN_SYSTEMINFO
    {
        private readonly HashSet<Sensor> _cleared;

        public LAN_SYSTEMINFO(IEnumerable<Sensor> cleared)
        {
            _cleared = new HashSet<Sensor>(cleared);
        }

        public bool IsSensorCleared(Sensor sensor)
        {
            return _cleared.Contains(sensor);
        }
    }

    /// <summary>
    /// One image with the number the OCR read from it.
    /// </summary>
    public class GenericContainer
    {
        public byte[] imageBytes;

        private long _ocr;

        public void SetOCR(long ocr)
        {
            _ocr = ocr;
        }

        public long GetOCR()
        {
            return _ocr;
        }

        public void CreateFromFile(string fileName)
        {
            imageBytes = File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// Writes the image bytes to a new file, creating its folder. Gives false when there is no
        /// name or image, when the file already exists (so the caller can try another name) or when
        /// writing fails.
        /// </summary>
        public bool SaveRaw(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || imageBytes == null)
            {
                return false;
            }
            try
            {
                string dir = Path.GetDirectoryName(fileName);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                using (FileStream fs = new FileStream(fileName, FileMode.CreateNew))
                {
                    fs.Write(imageBytes, 0, imageBytes.Length);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// One item in a stacker: a note with its denomination, or a ticket whose number is held in
    /// Denomination (negative when the barcode is not a number: the image file name then carries it).
    /// </summary>
    public class CurrencyContaner
    {
        public bool IsTicket { get; set; }

        public long Denomination { get; set; }

        public string ImageFileName { get; set; }
    }
}
