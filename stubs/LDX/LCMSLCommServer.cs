// Stand-in for the LIDIX sorting counter SDK (LDX), device link: instead of the machine, a TCP
// listener on 127.0.0.1 (port from the LDX_PORT environment variable, default 5050) reads plain
// text lines from one feeding client at a time (see feed.sh) and turns each into a callback:
//   CONNECT                          -> Connected(true)
//   NOTE <denomination>              -> a note in Note_Stacker, then Progress(Note_Stacker, count)
//   TICKET <number> [imagefile]      -> a ticket in Ticket_Stacker, then Progress(Ticket_Stacker, count);
//                                       a barcode that is not a number is kept as the image file name
//   IMAGE <file> <ocr>               -> ImageReady(image read from file, with that OCR number),
//                                       only while SaveImages is on
//   CLEAR <sensor> [<sensor> ...]    -> SysInfoReady(those sensors cleared), e.g. CLEAR S1 S2 S39
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LDX.SRC.DataClasses;

namespace LDX.SRC.Main
{
    public class LCMSLCommServer : IDisposable
    {
        public Action<GenericContainer> ImageReady;
        public Action<bool> Connected;
        public Action<LAN_SYSTEMINFO> SysInfoReady;
        public Action<Stackers, int> Progress;

        public bool SaveImages { get; set; }
        public TicketStackerOptions TicketStackerOption { get; set; }
        public LDXImageFormat Imageformat { get; set; }

        private readonly ILogLDX _log;
        private readonly TcpListener _listener;
        private readonly Thread _thread;
        private readonly object _sync = new object();
        private readonly Dictionary<Stackers, List<CurrencyContaner>> _pending = new Dictionary<Stackers, List<CurrencyContaner>>
        {
            { Stackers.Ticket_Stacker, new List<CurrencyContaner>() },
            { Stackers.Note_Stacker, new List<CurrencyContaner>() }
        };
        private TcpClient _client;
        private volatile bool _disposed;

        /// <summary>
        /// Starts listening at once; a port already in use throws here.
        /// </summary>
        public LCMSLCommServer(ILogLDX log)
        {
            _log = log;
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("LDX_PORT"), out port))
            {
                port = 5050;
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "LCMSLCommServer" };
            _thread.Start();
        }

        /// <summary>
        /// Items the stacker has reported since the last Clear.
        /// </summary>
        public IEnumerable<CurrencyContaner> GetResultData(Stackers stacker)
        {
            lock (_sync)
            {
                return _pending[stacker].ToList();
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                foreach (List<CurrencyContaner> list in _pending.Values)
                {
                    list.Clear();
                }
            }
        }

        public void Dispose()
        {
            _disposed = true;
            _listener.Stop();
            lock (_sync)
            {
                if (_client != null)
                {
                    _client.Close();
                }
            }
        }

        private void Listen()
        {
            while (!_disposed)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // The listener was stopped by Dispose.
                    return;
                }
                lock (_sync)
                {
                    _client = client;
                }
                Log(MessageLevel.Info, "LDX: feeder connected");
                try
                {
                    using (StreamReader reader = new StreamReader(client.GetStream()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            HandleLine(line.Trim());
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (!_disposed)
                    {
                        Log(MessageLevel.Warning, "LDX: feeder connection lost: " + ex.Message);
                    }
                }
                finally
                {
                    client.Close();
                    lock (_sync)
                    {
                        _client = null;
                    }
                }
            }
        }

        private void HandleLine(string line)
        {
            if (line.Length == 0)
            {
                return;
            }
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0].ToUpperInvariant();
            try
            {
                switch (command)
                {
                    case "CONNECT":
                        Connected?.Invoke(true);
                        break;
                    case "NOTE":
                        AddItem(Stackers.Note_Stacker, new CurrencyContaner { IsTicket = false, Denomination = long.Parse(parts[1]) });
                        break;
                    case "TICKET":
                        AddItem(Stackers.Ticket_Stacker, ReadTicket(line, parts));
                        break;
                    case "IMAGE":
                        ReportImage(line, parts);
                        break;
                    case "CLEAR":
                        List<Sensor> cleared = parts.Skip(1).Select(p => (Sensor)Enum.Parse(typeof(Sensor), p, true)).ToList();
                        SysInfoReady?.Invoke(new LAN_SYSTEMINFO(cleared));
                        break;
                    default:
                        Log(MessageLevel.Warning, "LDX: unknown line: " + line);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log(MessageLevel.Error, "LDX: line '" + line + "' failed: " + ex.Message);
            }
        }

        /// <summary>
        /// TICKET 123 [file]: Denomination 123. TICKET ABC [file]: Denomination -1, and the image
        /// file name (the barcode itself when no file is given) carries the barcode.
        /// </summary>
        private static CurrencyContaner ReadTicket(string line, string[] parts)
        {
            string barcode = parts[1];
            string imageFile = parts.Length > 2 ? RestAfter(line, 2) : null;
            long number;
            if (!long.TryParse(barcode, out number))
            {
                number = -1;
            }
            return new CurrencyContaner { IsTicket = true, Denomination = number, ImageFileName = imageFile ?? barcode };
        }

        /// <summary>
        /// IMAGE path with spaces 123: the last word is the OCR number, the words before it the file.
        /// </summary>
        private void ReportImage(string line, string[] parts)
        {
            if (!SaveImages)
            {
                return;
            }
            string last = parts[parts.Length - 1];
            long ocr = long.Parse(last);
            string rest = RestAfter(line, 1);
            string file = rest.Substring(0, rest.Length - last.Length).Trim();
            GenericContainer image = new GenericContainer();
            image.CreateFromFile(file);
            image.SetOCR(ocr);
            ImageReady?.Invoke(image);
        }

        private void AddItem(Stackers stacker, CurrencyContaner item)
        {
            int count;
            lock (_sync)
            {
                _pending[stacker].Add(item);
                count = _pending[stacker].Count;
            }
            Progress?.Invoke(stacker, count);
        }

        /// <summary>
        /// The text of the line after its first n words.
        /// </summary>
        private static string RestAfter(string line, int n)
        {
            string rest = line;
            for (int i = 0; i < n; i++)
            {
                rest = rest.TrimStart();
                int space = rest.IndexOfAny(new[] { ' ', '\t' });
                rest = space < 0 ? string.Empty : rest.Substring(space);
            }
            return rest.Trim();
        }

        private void Log(MessageLevel level, string message)
        {
            if (_log != null)
            {
                _log.SendAsync(level, message);
            }
        }
    }
}
