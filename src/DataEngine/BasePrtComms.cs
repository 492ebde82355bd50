/*
 * Reads a banknote counter's serial output, collects the bytes of one report and parses them into
 * per-denomination note counts and optional barcodes. Each parsed report is raised through
 * RxDataIntern. A receive loop polls the port once Open succeeds and appends bytes to _BuffList. A
 * report is converted either when its trailing bytes satisfy StartConversion or, through the
 * timer, after the line has been silent longer than _MaxResponseTimeAllowed. _BusyProcessingData
 * makes the loop discard reads during a conversion, and _RxStarted marks a report in progress for
 * both the loop and the timer.
 */
namespace DataEngine
{
    using Abacus.Common;
    using GenericSaveForm;
    using SBProtocol;
    using static SBProtocol.Result_Data;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using WaitCtl.Controls;

    public class BasePrtComms : IDisposable
    {
        private SerialPort _SerialPort;
        private DateTime _LastCharRxDateTime = DateTime.MinValue;
        /// <summary>
        /// Milliseconds of silence that end a report. Both the receive loop and the timer compare
        /// against this value.
        /// </summary>
        private int _MaxResponseTimeAllowed = 500;
        private bool _SerOpen;
        private bool _Stop;
        private ILog _Control;
        protected bool _RxStarted;
        /// <summary>
        /// Shared by the receive loop, the timer and the conversion code; it holds the bytes of the
        /// report being collected.
        /// </summary>
        protected List<byte> _BuffList = new List<byte>();
        private WinTimer _tim;
        protected event Action<ToTalContainer> RxDataIntern;
        private bool _BusyProcessingData;

        public BasePrtComms(ILog ilg)
        {
            _Control = ilg;
            _SerialPort = new SerialPort();
            _SerialPort.BaudRate = 9600;
            _SerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(this.comm_ErrorReceived);
            // Hands the receive loop to Decoupler.Run. The loop idles until Open sets _SerOpen, so
            // Set and Open may be called after construction.
            Decoupler.Run(ReceiveData);
            _tim = new WinTimer();
            _tim.Period = 50;
            _tim._Tick += new TickDelegate(this.tim_Tick);
            _tim.Start();
        }

        public void Simulate(SimulateRequest sr)
        {
            // Sends a dummy report from Simul straight to subscribers, bypassing the port and the
            // parser. Does nothing when there are no subscribers.
            if(null == this.RxDataIntern)
            {
                return;
            }
            this.RxDataIntern(Simul.CreateDummyTotalContainer(sr));
        }

        private void ReceiveData()
        {
            int num;
            // The buffer is 10000 bytes (0x2710), but each read asks for at most 2000 (0x7d0).
            byte[] buffer = new byte[0x2710];
            while (!this._Stop)
            {
                try
                {
                    // Before Open succeeds, or after Close, the loop sleeps 200 ms per pass
                    // instead of reading.
                    if ((this._SerialPort == null) || !this._SerOpen)
                    {
                        Thread.Sleep(200);
                        continue;
                    }
                    int len = this._SerialPort.Read(buffer, 0, 0x7d0);
                    // Bytes read while a conversion runs are discarded, not queued.
                    if (this._BusyProcessingData)
                    {
                        continue;
                    }
                    TimeSpan span = DateTime.Now - this._LastCharRxDateTime;
                    // If more than 500 ms have passed since the previous read while a report is in
                    // progress, the partial report and this read's bytes are dropped and a message
                    // is logged. The next read then starts a fresh report.
                    if (this._RxStarted && (span.TotalMilliseconds > this._MaxResponseTimeAllowed))
                    {
                        this._BuffList.Clear();
                        this._RxStarted = false;
                        this._Control.AddMessage(MessClass.Message, Constants.Bytes_should_arrive_in_quick_succession_quickly);
                    }
                    else
                    {
                        this._RxStarted = true;
                        this._LastCharRxDateTime = DateTime.Now;
                        for (num = 0; num < len; num++)
                        {
                            this._BuffList.Add(buffer[num]);
                        }
                        // When the trailing bytes mark the end of a report, it is parsed at once
                        // instead of waiting for the timer.
                        if (this.StartConversion())
                        {
                            // Cleared first, so the timer does not convert the same report
                            // again while the result is being handed on.
                            this._RxStarted = false;
                            this.ConvertToNotesAndBarcodes();
                        }
                    }
                }
                catch (IOException exception)
                {
                    this._Control.AddMessage(MessClass.Message, Constants.Error_in_accessing_SeriPort + exception.Message);
                }
                catch (Exception exception2)
                {
                    this._Control.AddMessage(MessClass.Message, Constants.Generic_Exception_ReceiveData + exception2.Message);
                }
            }
        }

        protected virtual bool StartConversion()
        {
            // A report ends only when it has more than three bytes and its last two bytes are 0x1b
            // then 0x6d. For example, a 10-byte buffer ending 0x1b,0x6d triggers conversion, but
            // one ending 0x6d,0x1b does not.
            if (this._BuffList.Count <= 3)
            {
                return false;
            }
            if (this._BuffList.Last<byte>() != 0x6d)
            {
                return false;
            }
            if (this._BuffList[this._BuffList.Count - 2] != 0x1b)
            {
                return false;
            }
            return true;
        }

        private void comm_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            this._Control.AddMessage(MessClass.Message, Constants.Error_in_communication_ + e.ToString());
        }

        private void tim_Tick()
        {
            try
            {
                // Only a report in progress is checked. After 500 ms of silence, whatever was
                // collected is parsed, then the buffer and flag are reset.
                if (!this._RxStarted)
                {
                    return;
                }
                TimeSpan span = DateTime.Now - this._LastCharRxDateTime;
                if (span.TotalMilliseconds > this._MaxResponseTimeAllowed)
                {
                    this.ConvertToNotesAndBarcodes();
                    this._BuffList.Clear();
                    this._RxStarted = false;
                }
            }
            catch (Exception exception)
            {
                this._BuffList.Clear();
                this._RxStarted = false;
                this._Control.AddMessage(MessClass.Info, Constants.Exception_in_Timer + exception.Message);
            }
        }

        public void AddMessage(MessClass mc, string mess)
        {
            this._Control.AddMessage(mc, mess);
        }

        public bool BusyProcessingData
        {
            get
            {
                return _BusyProcessingData;
            }
            set
            {
                _BusyProcessingData = value;
            }
        }

        /// <summary>
        /// Scans the tag-split pieces in three stages. It skips to the piece containing
        /// Barcode_Start_Tag, then to the next piece containing a dot. From the piece after that,
        /// it keeps the second field of every piece that splits on "%%" into exactly two fields.
        /// For example, "12%%XK551" adds "XK551", while a piece with one or three fields is
        /// skipped. Null input gives an empty list.
        /// </summary>
        protected virtual List<string> DoBarcode(string[] lines)
        {
            int num;
            List<string> result = new List<string>();
            if (lines == null)
            {
                return result;
            }
            bool startTagFound = false;
            bool dotFound = false;
            for (num = 0; num < lines.Length; num++)
            {
                string str = lines[num];
                if (!startTagFound)
                {
                    if (str.IndexOf(Constants.Barcode_Start_Tag) != -1)
                    {
                        startTagFound = true;
                    }
                }
                else if (!dotFound)
                {
                    if (str.IndexOf(".") != -1)
                    {
                        dotFound = true;
                    }
                }
                else
                {
                    string[] fields = str.Split(new string[]
                    {
                        "%%"
                    }, StringSplitOptions.RemoveEmptyEntries);
                    if ((fields != null) && (fields.Length == 2))
                    {
                        result.Add(fields[1]);
                    }
                }
            }
            return result;
        }

        protected virtual void ConvertToNotesAndBarcodes()
        {
            string[] pieces;
            // Set for the whole parse so the receive loop discards reads meanwhile; the finally
            // block clears it even when parsing throws.
            this.BusyProcessingData = true;
            try
            {
                byte[] bytes = this._BuffList.ToArray();
                // The ASCII text is cut at every Total_Start_Tag and Density_Start_Tag, dropping
                // empty pieces. Fewer than three pieces is logged as a corrupt buffer and dropped.
                pieces = Encoding.ASCII.GetString(bytes).Split(new string[]
                {
                    Constants.Total_Start_Tag,
                    Constants.Density_Start_Tag
                }, StringSplitOptions.RemoveEmptyEntries);
                if ((pieces == null) || (pieces.Length < 3))
                {
                    this._Control.AddMessage(MessClass.Message, Constants.Conversion_error_byte_buffer_is_corrupt);
                    this._BuffList.Clear();
                }
                else
                {
                    List<string> barCodes = null;
                    string thirdPiece = pieces[2];
                    bool BMixMode = false;
                    // Barcodes are parsed only when the third piece contains Barcodes_Found_Tag.
                    // That also switches DoNotes to mixed mode; otherwise BarCodes stays null.
                    if (thirdPiece.IndexOf(Constants.Barcodes_Found_Tag) != -1)
                    {
                        barCodes = this.DoBarcode(pieces);
                        BMixMode = true;
                    }
                    List<DenominationContainer> notes = this.DoNotes(pieces, BMixMode);
                    ToTalContainer totalContainer = new ToTalContainer {
                        BarCodes = barCodes,
                        Notes = notes
                    };
                    if (this.RxDataIntern != null)
                    {
                        this.RxDataIntern(totalContainer);
                    }
                    this._BuffList.Clear();
                }
            }
            catch (Exception exception)
            {
                // Any parse failure, such as a non-numeric count in DoNotes, drops the whole
                // report and logs the exception.
                this._BuffList.Clear();
                this._RxStarted = false;
                this._Control.AddMessage(MessClass.Message, Constants.Conversion_Exception + exception.Message);
            }
            finally
            {
                this.BusyProcessingData = false;
            }
        }

        /// <summary>
        /// Skips to the piece containing Counting_Start_Tag. After it, the end marker is
        /// Note_Count_Start_Tag in mixed mode and a dot otherwise. A piece holding the marker is
        /// skipped before the first note row and stops the scan after one.
        /// </summary>
        protected virtual List<DenominationContainer> DoNotes(string[] lines, bool BMixMode)
        {
            int num;
            List<DenominationContainer> list = new List<DenominationContainer>();
            bool countingStarted = false;
            bool noteRowFound = false;
            for (num = 0; num < lines.Length; num++)
            {
                string str = lines[num];
                if (!countingStarted)
                {
                    if (str.IndexOf(Constants.Counting_Start_Tag) != -1)
                    {
                        countingStarted = true;
                    }
                    continue;
                }
                int markerIndex = -1;
                if (BMixMode)
                {
                    markerIndex = str.IndexOf(Constants.Note_Count_Start_Tag);
                }
                else
                {
                    markerIndex = str.IndexOf(".");
                }
                if ((markerIndex != -1) && noteRowFound)
                {
                    break;
                }
                if (markerIndex == -1)
                {
                    // A row has two "%%" fields: the first, with Constants.Deno removed, is the
                    // denomination, and the second is the count. For example, the Deno text
                    // followed by 50, then 12, gives 12 notes of 50. A row without two numeric
                    // fields throws, which ConvertToNotesAndBarcodes catches.
                    string[] fields = str.Split(new string[]
                    {
                        "%%"
                    }, StringSplitOptions.RemoveEmptyEntries);
                    int denomination = int.Parse(fields[0].Replace(Constants.Deno, string.Empty));
                    int count = int.Parse(fields[1]);
                    DenominationContainer item = new DenominationContainer {
                        Denomination = denomination,
                        NotesCount = count
                    };
                    list.Add(item);
                    noteRowFound = true;
                }
            }
            return list;
        }

        public int BaudRate
        {
            get
            {
                return _SerialPort.BaudRate;
            }
            set
            {
                _SerialPort.BaudRate = value;
            }
        }

        /// <summary>
        /// SerialPort rejects a PortName change while the port is open, so call Close before Set on
        /// an open port.
        /// </summary>
        public void Set(string portname, int baudrate)
        {
            _SerialPort.BaudRate = baudrate;
            _SerialPort.PortName = portname;
        }

        /// <summary>
        /// On success, sets _SerOpen so the receive loop starts reading. On failure, logs the error
        /// and returns false.
        /// </summary>
        public bool Open()
        {
            bool opened;
            try
            {
                _SerialPort.Open();
                this._SerOpen = true;
                opened = true;
            }
            catch (Exception exception)
            {
                _Control.AddMessage(MessClass.Message, Constants.Error_opening_serial_port + exception.Message);
                this._SerOpen = false;
                opened = false;
            }
            return opened;
        }

        public void Close()
        {
            _SerialPort.Close();
            // Clearing _SerOpen sends the receive loop back to idle polling.
            _SerOpen = false;
        }

        public void Dispose()
        {
            // Ends the receive loop, which would otherwise keep reading the disposed port.
            _Stop = true;
            _SerialPort.Dispose();
            _tim.Dispose();
        }
    }

}
