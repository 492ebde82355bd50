/*
 * Searches the serial ports for one where the device answers a KNOCK command, and remembers that
 * port and its rate in settings saved to a file. Start hands a scan to Decoupler.Run through
 * ScanFwdW and starts a timer with a Period of 5000, whose ticks start another scan whenever none
 * is running. ScanFwd first tries the saved port at its saved rate, then tries every port at BAUD.
 * TestPort sends the KNOCK and waits on responseARE, which DataReceived sets when a
 * DEVICE_SET_LIVE reply arrives. Terminate, CurrentState and PortNames are shared by the scan and
 * its callers.
 */
using System;
using System.Threading;
using System.IO.Ports;
using Abacus.Common;
using GenericSaveForm;
using DataEngine;
namespace SBProtocol
{
    /// <summary>
    /// SBPort null means no port has been found yet, and ScanFwd then goes straight to the full
    /// sweep.
    /// </summary>
    public class ScannerSettings
    {
        public string SBPort = null;
        public int SBPortBaudRate = 57600;
    }

    public class Scanner : ISBDataReceived
    {
        SerComms SerComms;
        ScannerSettings Settings = new ScannerSettings();
        ScannerState CurrentState;
        public event Action<ScannerState, string> _ScanEvent;
        public event Action<int> _ScanProgress;
        ILog ILG;

        /// <summary>
        /// TestPort resets and waits on this; DataReceived sets it when the reply comes, which is
        /// how a port is judged to have the device.
        /// </summary>
        AutoResetEvent responseARE = new AutoResetEvent(false);

        /// <summary>
        /// This is passed to WaitOne, so it is in milliseconds.
        /// </summary>
        int RESP_TIMEOUT = 200;
        /// <summary>
        /// The full sweep tests every port at this rate, whatever rate is saved.
        /// </summary>
        int BAUD = 57600;

        /// <summary>
        /// Stop sets it and ScanFwdW clears it; ScanFwd checks it on entry and before each port, so
        /// a sweep ends between ports, not during a TestPort wait.
        /// </summary>
        bool Terminate = false;

        WinTimer WT;

        String[] PortNames;

        /// <summary>
        /// Restore runs before the timer is built, so saved settings are in place before any scan;
        /// the timer is not started until Start or ScanOnce.
        /// </summary>
        public Scanner(ILog ilg, BaseProtocol bp)
        {
            ILG = ilg;
            SerComms = new SerComms(ILG, this);
            SerComms.SetProtocol(bp);
            Restore();
            WT = new WinTimer();
            WT.Period = 5000;
            WT._Tick += new TickDelegate(WT_Tick);
        }

        public ScannerSettings GetSettings()
        {
            return Settings;
        }

        /// <summary>
        /// After a failed sweep the state is None, so each tick rescans until a device is found and
        /// Stop halts the timer.
        /// </summary>
        void WT_Tick()
        {
            if (CurrentState != ScannerState.Scanning)
            {
                ScanFwdW();
            }
        }

        public void SetPortAndBaud(string port, int baud)
        {
            Settings.SBPort = port;
            Settings.SBPortBaudRate = baud;
        }

        public ScannerState State { get { return CurrentState; } }
        public void Save()
        {
            ObjectSaver sv = new ObjectSaver();
            sv.DefaultFileName = @"ScannerSettings.dssd";
            sv.Save(Settings);
        }

        public void Restore()
        {
            ObjectSaver sv = new ObjectSaver();
            sv.DefaultFileName = @"ScannerSettings.dssd";
            Settings = sv.Restore<ScannerSettings>();
            if (Settings == null)
                Settings = new ScannerSettings();
        }

        /// <summary>
        /// Clearing OnlyOnce means a failed sweep leaves the timer running for retries.
        /// </summary>
        public void Start()
        {
            ScanFwdW();
            WT.Start(true);
            ProgressFwd(0);
            OnlyOnce = false;
        }

        bool OnlyOnce = false;
        /// <summary>
        /// Does not call ScanFwdW itself; the scan comes from a timer tick, and OnlyOnce makes
        /// ScanFwd stop the timer if that sweep fails.
        /// </summary>
        public void ScanOnce()
        {
            OnlyOnce = true;
            WT.Start(true);
            ProgressFwd(0);
        }

        /// <summary>
        /// CurrentState is set to Scanning first, so timer ticks do not start a second scan while
        /// this one is running.
        /// </summary>
        private void ScanFwdW()
        {
            CurrentState = ScannerState.Scanning;
            Terminate = false;
            AddScannerMessage(ScannerState.Info, "Starting to Scan...");
            PortNames = SerialPort.GetPortNames();
            if (PortNames == null || PortNames.Length == 0)
            {
                AddScannerMessage(ScannerState.Failed, "No Ports Avaiable");
                Stop();
                return;
            }

            Decoupler.Run(ScanFwd);
        }

        /// <summary>
        /// Caps at 100 and truncates to an int, so 66.7 is reported as 66.
        /// </summary>
        void ProgressFwd(double val)
        {
            if (val > 100)
                val = 100;
            if (_ScanProgress != null)
                _ScanProgress((Int32)val);
        }

        /// <summary>
        /// Compares ignoring case and surrounding spaces, so a saved " com3 " matches COM3.
        /// </summary>
        bool IsPreviousSelStillPresent(string PreviousSel)
        {
            if (PreviousSel == null)
                return false;
            PreviousSel = PreviousSel.ToLower().Trim();
            foreach (string s in PortNames)
                if (s.ToLower().Trim() == PreviousSel)
                    return true;
            return false;
        }

        private void ScanFwd()
        {
            if (Terminate)
                return;
            PortNames = SerialPort.GetPortNames();
            if (PortNames == null || PortNames.Length == 0)
            {
                AddScannerMessage(ScannerState.Failed, "No Ports Avaiable");
                ProgressFwd(100);
                AddMessage(MessClass.Debug, "No Devices Found");
                return;
            }

            // A saved port that answers ends the scan without another Save, since the settings
            // already hold it.
            if (Settings.SBPort != null && IsPreviousSelStillPresent(Settings.SBPort))
            {
                if (TestPort(Settings.SBPort, Settings.SBPortBaudRate))
                {
                    CurrentState = ScannerState.DeviceFound;
                    Stop();
                    AddScannerMessage(ScannerState.DeviceFound, "Device Found");
                    AddMessage(MessClass.EError, "Device Found");
                    ProgressFwd(100);
                    return;
                }
            }
            int i = 0;
            foreach (string port in PortNames)
            {
                if (Terminate)
                {
                    // A Stop during the sweep ends it here with state None and no Failed message.
                    CurrentState = ScannerState.None;
                    return;
                }
                
                // Progress is sent before each test, so four ports give 0, 25, 50 and 75; 100
                // comes only when a device is found or the sweep ends.
                double p = ((double)i / (double)(PortNames.Length) ) *100.0 ;
                i++;
                ProgressFwd(p);

                if (TestPort(port, BAUD))
                {
                    // The found port replaces any saved port, with BAUD as its rate, and is
                    // written to the settings file.
                    Settings.SBPort = port;
                    Settings.SBPortBaudRate = BAUD;
                    Save();
                    AddScannerMessage(ScannerState.DeviceFound, "Device Found");
                    AddMessage(MessClass.EError, "Device Found");
                    CurrentState = ScannerState.DeviceFound;
                    ProgressFwd(100);
                    Stop();
                    return;
                }
            }
            AddScannerMessage(ScannerState.Failed, "Scan Failed");
            AddMessage(MessClass.Error, "Scan Failed");
            ProgressFwd(100);
            CurrentState = ScannerState.None;
            // Only ScanOnce stops the timer on failure; after Start it keeps rescanning.
            if (OnlyOnce)
                WT.Stop();
            return;
        }

        /// <summary>
        /// SerComms is shared by every test, so any open port is closed first; an exception counts
        /// as no device.
        /// </summary>
        public bool TestPort(string Port, int brate)
        {
            try
            {
                SerComms.Close();
                SerComms.Set(Port, brate);
                if (!SerComms.Open())
                {
                    AddMessage(MessClass.Debug, "Cannot open port: " + Port);
                    return false;
                }
                Device_Set_Live m = new Device_Set_Live();
                m.Param = Device_Set_Live.FUNC.KNOCK;

                // Reset before sending, so a reply left over from an earlier test cannot end this
                // wait.
                responseARE.Reset();
                SerComms.SendCommand(m);
                bool complete = responseARE.WaitOne(RESP_TIMEOUT, false);
                SerComms.Close();
                if (complete)
                    return true;
            }
            catch (Exception e)
            {
                AddMessage(MessClass.Debug, "test port: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// A sweep already running ends only at its next Terminate check.
        /// </summary>
        public void Stop()
        {
            Terminate = true;
            WT.Stop();
        }



        public void AddScannerMessage(ScannerState mc, string mess)
        {
            if (_ScanEvent != null)
                _ScanEvent(mc, mess);
        }

        public void AddMessage(MessClass mc, string mess)
        {
            if (ILG != null)
                ILG.AddMessage(mc, mess);
        }

        /// <summary>
        /// Only a DEVICE_SET_LIVE reply is acted on; it releases the wait in TestPort.
        /// </summary>
        public void DataReceived(BaseCommand r)
        {
            switch (r.GetCommand())
            {
                case SBComms.DEVICE_SET_LIVE:
                    responseARE.Set();
                    break;
            }
        }
    }
}
