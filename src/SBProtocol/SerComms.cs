/*
 * Owns the serial port and turns incoming bytes into either protocol frames or a barcode burst.
 * Once Open succeeds, ReadThread reads the port; in normal mode it assembles frames that start
 * with 0xF0 0xF1 and hands each to the BaseProtocol given to SetProtocol, passing the result to
 * the ISBDataReceived callback. Setting WaitingFor9600Data switches to 9600 baud and diverts raw
 * bytes into dline. A 50 ms timer then waits for 200 ms of silence, restores the default baud rate
 * and splits the collected text into barcodes for _BarcodesRx.
 */
namespace SBProtocol
{
    using Abacus.Common;
    using GenericSaveForm;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Text;
    using System.Threading;

    public class SerComms : IDisposable
    {
        private SerialPort Data;
        /// <summary>
        /// 0xE100 is 57600 baud; WaitingFor9600Data restores this rate when barcode mode ends, and
        /// Set overwrites it.
        /// </summary>
        private int defaultBaudRate = 0xE100;
        /// <summary>
        /// Raw bytes collected in barcode mode; ReadThread appends while Tick_line and the
        /// WaitingFor9600Data setter read or clear it, so every access locks the list.
        /// </summary>
        private List<byte> dline = new List<byte>();
        /// <summary>
        /// Checked at the top of each ReadThread pass; once true the loop ends, and nothing here
        /// starts it again.
        /// </summary>
        private bool exit_threadline;
        /// <summary>
        /// Time the last Read returned; ReadThread uses it to drop stale partial frames and
        /// Tick_line uses it to detect the pause that ends a barcode burst.
        /// </summary>
        private DateTime Last_receive_time = DateTime.MinValue;
        /// <summary>
        /// Bytes of the frame being assembled, possibly beginning with bytes carried over from the
        /// previous frame.
        /// </summary>
        private List<byte> lst_partial_rx = new List<byte>();
        private int nRxPacketLength;
        /// <summary>
        /// Set by Open and cleared by Close; while false, ReadThread sleeps instead of reading.
        /// </summary>
        private bool nrxStarted;
        /// <summary>
        /// Count of consecutive IOExceptions, reset after any Read that returns.
        /// </summary>
        private int nSerialError;
        /// <summary>
        /// Used as a gap in milliseconds, not a speed: a pause longer than 500 ms between reads
        /// discards the partial frame.
        /// </summary>
        private int nSerialSpeed = 500;
        /// <summary>
        /// Bytes read past the end of a complete frame, copied back into lst_partial_rx as the
        /// start of the next one.
        /// </summary>
        private List<byte> remainder_rx = new List<byte>();
        /// <summary>
        /// True once the 0xF0 0xF1 header has been seen; stays true while carried-over bytes
        /// remain.
        /// </summary>
        private bool packetStarted;
        private BaseProtocol oBaseProtocol;
        private ISBDataReceived oCbDataReceived;
        private ILog oLog;
        /// <summary>
        /// Holds the latest complete frame; a new RxContainer is made for each frame before
        /// ParseData reads it.
        /// </summary>
        private RxContainer Parser;
        /// <summary>
        /// Only Closed and Send_recv are used here; Send_recv means barcode bytes have arrived
        /// since barcode mode began.
        /// </summary>
        private CommState portStatus = CommState.Closed;
        private bool waitingFor9600Data;
        private WinTimer winTLine;

        /// <summary>
        /// Raised once per barcode burst with the values parsed by Tick_line, which may be an empty
        /// list.
        /// </summary>
        public event Action<List<string>> _BarcodesRx;

        public event Action _BarcodesRxStarted;

        public SerComms(ILog ilg, ISBDataReceived idr)
        {
            this.oLog = ilg;
            this.oCbDataReceived = idr;
            this.Data = PortFactory.CreateNewPort();
            this.Data.ErrorReceived += new SerialErrorReceivedEventHandler(this.Data_ErrorReceived);
            // ReadThread is launched before any port is open and idles in 200 ms sleeps until Open
            // sets nrxStarted.
            Decoupler.Run(new RunDel(this.ReadThread));
            this.winTLine = new WinTimer();
            // The timer is configured but not started here; the WaitingFor9600Data setter starts
            // it.
            this.winTLine.Period = 50;
            this.winTLine._Tick += new TickDelegate(this.Tick_line);
            this.SetCommState(CommState.Closed);
        }

        public int DefaultBaudRate
        {
            get
            {
                return this.defaultBaudRate;
            }
            set
            {
                this.defaultBaudRate = value;
            }
        }

        internal CommState GetCommState()
        {
            return this.portStatus;
        }

        internal void SetCommState(CommState value)
        {
            // Raises _BarcodesRxStarted only on the change into Send_recv; ReadThread calls this
            // for every barcode chunk, so later chunks do not raise it again.
            if ((this.portStatus != CommState.Send_recv) && (value == CommState.Send_recv) && (this._BarcodesRxStarted != null))
            {
                this._BarcodesRxStarted();
            }
            this.portStatus = value;
        }

        public void AddMessage(MessClass mc, string mess)
        {
            this.oLog.AddMessage(mc, mess);
        }

        public void Close()
        {
            this.Data.Close();
            // Clearing nrxStarted sends ReadThread back to sleeping instead of reading the closed
            // port.
            this.nrxStarted = false;
        }

        public void Dispose()
        {
            // Ends the read thread, which would otherwise keep reading the disposed port.
            this.exit_threadline = true;
            this.winTLine.Dispose();
            this.Data.Dispose();
        }

        private void Tick_line()
        {
            try
            {
                string s = null;
                // Ticks outside Send_recv do nothing, so the timer keeps running until barcode
                // bytes arrive and then stop.
                if (this.GetCommState() == CommState.Send_recv)
                {
                    TimeSpan span = DateTime.Now - this.Last_receive_time;
                    // Normal mode and the default baud rate are restored before parsing, so a
                    // parse failure below still leaves the port out of barcode mode.
                    if (span.TotalMilliseconds > 200.0)
                    {
                        this.winTLine.Stop();
                        this.SetCommState(CommState.Closed);
                        this.WaitingFor9600Data = false;
                        // With no subscriber the bytes stay in dline unparsed; the next switch
                        // into barcode mode clears them.
                        if (this._BarcodesRx == null)
                        {
                            return;
                        }
                        byte[] buffered;
                        lock (this.dline) buffered = this.dline.ToArray();
                        s = Encoding.ASCII.GetString(buffered);
                        List<string> list = new List<string>();
                        int index = s.IndexOf("<BARCODE[");
                        if (index == -1)
                        {
                            this.oLog.AddMessage(MessClass.Error, "Formato non riconosciuto");
                            return;
                        }
                        // Everything up to and including the first carriage return after the
                        // marker is a header line and is skipped.
                        int startIndex = s.IndexOf("\r", index);
                        if (startIndex != -1)
                        {
                            startIndex += "\r".Length;
                        }
                        else if (startIndex == -1)
                        {
                            this.oLog.AddMessage(MessClass.Error, "Formato non riconosciuto 2");
                            return;
                        }
                        // Example: "<BARCODE[2]\r<B[123>\n<B[456>\n" leaves "<B[123>\n<B[456>\n",
                        // which splits into "<B[123" and "<B[456" and yields "123" and "456".
                        string input = s.Substring(startIndex, s.Length - startIndex);
                        string[] separator = new string[] { ">\n" };
                        string[] lines = input.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        string[] bracket = new string[] { "[" };
                        foreach (string entry in lines)
                        {
                            // Entries that do not split into exactly two non-empty parts at '['
                            // are dropped without a log message.
                            string[] parts = entry.Split(bracket, StringSplitOptions.RemoveEmptyEntries);
                            if ((parts != null) && (parts.Length == 2))
                            {
                                list.Add(parts[1]);
                            }
                        }
                        this._BarcodesRx(list);
                    }
                }
            }
            catch (Exception exception)
            {
                this.oLog.AddMessage(MessClass.Warning, "Tick_line: " + exception.Message);
            }
        }

        public BaseProtocol GetProtocol()
        {
            return this.oBaseProtocol;
        }

        /// <summary>
        /// Returns false and logs the exception when the port cannot be opened; the read loop then
        /// stays idle.
        /// </summary>
        public bool Open()
        {
            bool opened;
            try
            {
                this.Data.Open();
                this.nrxStarted = true;
                opened = true;
            }
            catch (Exception exception)
            {
                this.oLog.AddMessage(MessClass.Error, "serial.Open: " + exception.Message);
                this.nrxStarted = false;
                opened = false;
            }
            return opened;
        }

        private void Data_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Runs inside the read loop with the frame in Parser, so a slow callback delays the next
        /// Read; a decode failure, including one with no protocol set, is logged and skips the
        /// callback.
        /// </summary>
        private void ParseData()
        {
            BaseCommand received;
            try
            {
                received = this.oBaseProtocol.DataReceived(this.Parser);
            }
            catch (Exception exception)
            {
                this.oLog.AddMessage(MessClass.Error, "ParseData: " + exception.Message);
                return;
            }
            try
            {
                this.oCbDataReceived.DataReceived(received);
            }
            catch (Exception exception2)
            {
                this.oLog.AddMessage(MessClass.Error, "I/O rx_events: " + exception2.Message);
            }
        }

        /// <summary>
        /// Reads up to 2000 bytes (0x7d0) at a time into a 10000-byte buffer and extracts at most
        /// one frame per read; leftover bytes wait in lst_partial_rx until the next Read returns.
        /// </summary>
        private void ReadThread()
        {
            byte[] buffer = new byte[0x2710];
            while (!this.exit_threadline)
            {
                try
                {
                    if ((this.Data == null) || !this.nrxStarted)
                    {
                        Thread.Sleep(200);
                        continue;
                    }
                    int nCharRead = this.Data.Read(buffer, 0, 0x7d0);
                    this.nSerialError = 0;
                    TimeSpan elapsed = DateTime.Now - this.Last_receive_time;
                    // After a pause longer than nSerialSpeed ms the partial frame is taken as
                    // abandoned, so its bytes are dropped.
                    if (elapsed.TotalMilliseconds > this.nSerialSpeed)
                    {
                        this.lst_partial_rx.Clear();
                        this.packetStarted = false;
                    }
                    // Updated even when Read returns no bytes.
                    this.Last_receive_time = DateTime.Now;
                    if (nCharRead <= 0)
                    {
                        this.oLog.AddMessage(MessClass.Error, "nCharRead <= 0");
                        continue;
                    }
                    byte[] dst = new byte[nCharRead];
                    Buffer.BlockCopy(buffer, 0, dst, 0, nCharRead);
                    // In barcode mode bytes skip framing entirely and are only collected for
                    // Tick_line.
                    if (this.WaitingFor9600Data)
                    {
                        this.SetCommState(CommState.Send_recv);
                        lock (this.dline) this.dline.AddRange(dst);
                        continue;
                    }
                    this.lst_partial_rx.AddRange(dst);
                    // A lone byte arriving before a header is discarded unless it is 0xF0 or 0xF1,
                    // and 0x40 is also logged as line noise; multi-byte chunks are not filtered
                    // this way.
                    if (!this.packetStarted && (nCharRead == 1))
                    {
                        byte first = dst[0];
                        if ((first != 0xf0) && (first != 0xf1))
                        {
                            if (first == 0x40)
                            {
                                this.oLog.AddMessage(MessClass.Warning, "Disturbi sulla comunicazione rilevati sulla porta seriale.");
                            }
                            this.lst_partial_rx.Clear();
                        }
                    }
                    if (((this.lst_partial_rx.Count >= 2) && (this.lst_partial_rx[0] == 240)) && ((this.lst_partial_rx[1] == 241) && !this.packetStarted))
                    {
                        this.packetStarted = true;
                    }
                    if ((this.lst_partial_rx.Count >= 3) && this.packetStarted)
                    {
                        this.nRxPacketLength = this.lst_partial_rx[2];
                        // A frame spans the two header bytes, the length byte, nRxPacketLength
                        // bytes and one more: a length byte of 0x10 means 20 bytes.
                        if (this.lst_partial_rx.Count >= (this.nRxPacketLength + 4))
                        {
                            this.Parser = new RxContainer();
                            this.Parser._RxType = RxType.DATA;
                            this.Parser.Data = new byte[this.nRxPacketLength + 4];
                            bool hasRemainder = false;
                            for (int i = 0; i < this.lst_partial_rx.Count; i++)
                            {
                                byte b = this.lst_partial_rx[i];
                                if (i < this.Parser.Data.Length)
                                {
                                    this.Parser.Data[i] = b;
                                }
                                else
                                {
                                    if (!hasRemainder)
                                    {
                                        hasRemainder = true;
                                        this.remainder_rx.Clear();
                                    }
                                    this.remainder_rx.Add(b);
                                }
                            }
                            this.lst_partial_rx.Clear();
                            // packetStarted stays true when bytes are carried over, so the next
                            // frame's length comes from the third carried byte without checking
                            // for the header again.
                            if (hasRemainder)
                            {
                                this.lst_partial_rx.AddRange(this.remainder_rx);
                            }
                            else
                            {
                                this.packetStarted = false;
                            }
                            this.ParseData();
                        }
                    }
                }
                catch (IOException exception)
                {
                    // Post-increment compares the old count, so the 22nd consecutive IOException
                    // closes and disposes the port and ends the loop; earlier ones are only
                    // logged, and other exceptions are never counted.
                    if (this.nSerialError++ > 20)
                    {
                        this.exit_threadline = true;
                        try
                        {
                            this.Data.Close();
                            this.Data.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                        this.oLog.AddMessage(MessClass.Error, "ReadThread: " + exception.Message);
                        break;
                    }
                    this.oLog.AddMessage(MessClass.Error, "IOException.Read" + exception.Message);
                }
                catch (Exception exception2)
                {
                    this.oLog.AddMessage(MessClass.Error, "Exception.Read: " + exception2.Message);
                }
            }
        }

        /// <summary>
        /// Leaves barcode mode before writing, which restores the default baud rate; write errors
        /// are logged, not thrown.
        /// </summary>
        public void SendRaw(byte[] data)
        {
            try
            {
                this.WaitingFor9600Data = false;
                this.SetCommState(CommState.Closed);
                this.Data.Write(data, 0, data.Length);
            }
            catch (Exception exception)
            {
                this.oLog.AddMessage(MessClass.Error, "Send_Raw:" + exception.Message);
            }
        }

        /// <summary>
        /// Requires SetProtocol first; with no protocol set this throws NullReferenceException.
        /// </summary>
        public void SendCommand(BaseCommand bc)
        {
            this.oBaseProtocol.Send(bc);
        }

        /// <summary>
        /// Also updates DefaultBaudRate so barcode mode returns to this rate; SerialPort rejects a
        /// PortName change while open, so call this before Open.
        /// </summary>
        public void Set(string portname, int baudrate)
        {
            this.DefaultBaudRate = baudrate;
            this.Data.BaudRate = baudrate;
            this.Data.PortName = portname;
        }

        /// <summary>
        /// The protocol gets this instance back through SetComms, and ParseData uses the protocol
        /// to decode each frame.
        /// </summary>
        public void SetProtocol(BaseProtocol bp)
        {
            this.oBaseProtocol = bp;
            this.oBaseProtocol.SetComms(this);
        }

        public int BaudRate
        {
            get
            {
                return this.Data.BaudRate;
            }
            set
            {
                this.Data.BaudRate = value;
            }
        }

        public bool WaitingFor9600Data
        {
            get
            {
                return this.waitingFor9600Data;
            }
            set
            {
                try
                {
                    this.waitingFor9600Data = value;
                    // Turning on sets 9600 baud (0x2580), empties dline and starts the timer;
                    // turning off only restores the default rate and leaves stopping the timer to
                    // Tick_line. If the baud change throws, dline is not cleared and the timer is
                    // not started.
                    if (value)
                    {
                        this.BaudRate = 0x2580;
                        lock (this.dline) this.dline.Clear();
                        this.winTLine.Start();
                    }
                    else if (this.BaudRate != this.DefaultBaudRate)
                    {
                        this.BaudRate = this.DefaultBaudRate;
                    }
                }
                catch (Exception exception)
                {
                    this.oLog.AddMessage(MessClass.Error, "WaitingFor9600Data: " + exception.Message);
                }
            }
        }
    }
}
