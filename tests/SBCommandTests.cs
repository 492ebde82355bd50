/*
 * Exercises the SB counter link end to end: most tests open a pseudo-terminal pair whose far end
 * is served by a fake counter, and drive SerComms, BaseProtocol and CommandObjFactory through it.
 * Frames carry a two-byte command code at bytes 9 and 10, one hex digit per byte, and counts in
 * results follow the same one-digit-per-byte rule. Further tests cover checksum refusal, the read
 * thread stopping on dispose, the Scanner's port search and saved settings, and the command
 * panel's buttons. Links kept open across assertions are closed and disposed in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SBProtocol;
using Xunit;

namespace AbacusApp.Tests
{
    /// <summary>
    /// Talking to an SB counter with commands over a serial port (a pty pair with a fake counter on
    /// the far end), finding its port, and the command panel.
    /// </summary>
    public class SBCommandTests
    {
        /// <summary>
        /// Builds an opened link to the given port. The protocol is set before the port and speed,
        /// so it is in place by the time Open runs. The assertion stops a test at once if the pty
        /// end cannot be opened.
        /// </summary>
        private static SerComms Link(TestLog log, ISBDataReceived receiver, string port)
        {
            var comms = new SerComms(log, receiver);
            comms.SetProtocol(new BaseProtocol(new CommandObjFactory()));
            comms.Set(port, 57600);
            Assert.True(comms.Open());
            return comms;
        }

        // A counting result: code 52 (3,4), 2 notes rejected, 5 stacked, then per denomination the
        // current count (2 bytes) and the previous one (4 bytes). Header bytes 3-4 (not read) make
        // the byte sum pass 0xFF.
        private static readonly byte[] ResultDataFrame = FakeCounter.Frame(
            0xF0, 0xF1, 0, 0x80, 0x80, 0, 0, 0, 0, 3, 4, 0, 2, 0, 5,
            0, 3, 1, 2,
            0, 0, 0, 7, 1, 0, 1, 0);

        [Fact]
        public void ACommandSentOverTheSerialPortIsAnsweredWithAResultTheProgramDecodes()
        {
            var log = new TestLog();
            var received = new ReceivedCommands();
            using (var cable = new PtyCable("/dev/ttyUSB81"))
            using (var counter = new FakeCounter(cable.CounterEnd))
            {
                // Every frame the counter receives gets the same result frame back, whatever it
                // asked for.
                counter.Reply = frame => ResultDataFrame;
                SerComms comms = Link(log, received, cable.Device);
                try
                {
                    comms.SendCommand(new Result_Request { Param = Result_Request.FUNC.COUNTING_RESULT_REQUES });

                    // The request as the counter saw it: code digits 3 and 5 (code 0x35, 53) at
                    // bytes 9-10, function 0,2 in bytes 11-12, then two trailing check bytes.
                    Assert.Equal(new byte[] { 0xF0, 0xF1, 11, 0, 0, 0, 0, 0, 0, 3, 5, 0, 2, 1, 5 }, counter.Next());
                    // The decoded reply arrives through the receiver that was handed to Link, not
                    // as a return value of SendCommand.
                    var result = Assert.IsType<Result_Data>(received.Next());
                    Assert.Equal(SBComms.RESULT_DATA, result.GetCommand());
                    Assert.Equal(2, result.NumberOfNotesInRejectPocket);
                    Assert.Equal(5, result.NumberOfNotesInOutputStacker);
                    // Each current count is two digit bytes, high first: 0,3 gives 3 and 1,2 gives
                    // 0x12.
                    Assert.Equal(new[] { 3, 0x12 }, result.AllNotes._Current.Select(d => d.NotesCount));
                    // Previous counts take four digit bytes: 0,0,0,7 gives 7 and 1,0,1,0 gives
                    // 0x1010.
                    Assert.Equal(new[] { 7, 0x1010 }, result.AllNotes._Previous.Select(d => d.NotesCount));
                }
                finally
                {
                    // Close comes before Dispose. It runs even when an assertion fails, so the pty
                    // is released for the cable's own disposal.
                    comms.Close();
                    comms.Dispose();
                }
            }
        }

        [Fact]
        public void EveryCommandCarriesItsCodeOneHexDigitPerByteAndIsRebuiltFromIt()
        {
            var commands = new BaseCommand[]
            {
                new Device_Set_Live(), new Count_Start(), new Cd_Error(), new Result_Data(), new Result_Request(),
                new Result_Clear(), new Start_Stop(), new Device_Setup2(), new Default_Loading(),
                new Currency_Change(), new Setup_No_Accept(), new Count_Stop(), new Setup_State_Data2()
            };
            foreach (BaseCommand command in commands)
            {
                int code = (int)command.GetCommand();
                byte[] bytes = command.FromObjToBytes();
                // The code is split into its high and low nibble. For example, 0x35 becomes bytes
                // 3 and 5.
                Assert.Equal(new[] { (byte)(code >> 4), (byte)(code & 0x0F) }, bytes.Skip(9).Take(2));
                // The factory picks the command type from the serialized bytes alone, so each
                // listed type must round-trip to itself.
                Assert.Equal(command.GetType(), new CommandObjFactory().CreateResponseCommand(bytes).GetType());
            }
            // Count_Stop's code 0x3D (61) shows that the low digit can exceed 9: it is sent as the
            // single byte 13.
            Assert.Equal(new byte[] { 3, 0x0D }, new Count_Stop().FromObjToBytes().Skip(9).Take(2));
        }

        [Fact]
        public void TheChecksumSentIsTheOneTheReceiverChecksAndABadOneIsRefused()
        {
            var log = new TestLog();
            var protocol = new BaseProtocol(new CommandObjFactory());
            // The protocol is attached to a link that has no receiver and is never opened. After
            // this, only the protocol itself is used.
            new SerComms(log, null).SetProtocol(protocol);

            // A frame whose byte sum is above 0xFF, checksummed by the sending side.
            byte[] body = ResultDataFrame.Take(ResultDataFrame.Length - 2).ToArray();
            // Checksumming the body on the sending side must give back exactly the frame
            // FakeCounter.Frame built, so both sides agree on the trailing bytes.
            byte[] sent = protocol.AttachCheckSum(body);
            Assert.Equal(ResultDataFrame, sent);
            Assert.IsType<Result_Data>(protocol.DataReceived(new RxContainer { Data = sent }));

            // Turns the rejected-notes digit from 2 into 3 while leaving the checksum unchanged,
            // so the frame no longer matches it.
            sent[12] = 3;
            Exception refused = Assert.ThrowsAny<Exception>(() => protocol.DataReceived(new RxContainer { Data = sent }));
            Assert.Contains("bad checksum", refused.Message);

            // Code 63 (3,15) is no command the program knows.
            byte[] unknown = FakeCounter.Frame(0xF0, 0xF1, 0, 0, 0, 0, 0, 0, 0, 3, 0x0F, 0, 0);
            // This frame is built by Frame and so carries a valid checksum. The refusal is
            // therefore about the code, whose digits 3 and 15 make 63.
            refused = Assert.ThrowsAny<Exception>(() => protocol.DataReceived(new RxContainer { Data = unknown }));
            Assert.Contains("unknown command code 63", refused.Message);
        }

        [Fact]
        public void DisposingAnOpenLinkEndsItsReadThread()
        {
            var log = new TestLog();
            using (var cable = new PtyCable("/dev/ttyUSB87"))
            {
                // Disposes the link straight after opening it, while its read thread is running.
                Link(log, new ReceivedCommands(), cable.Device).Dispose();
                // The first pause lets anything logged around disposal land. A count that still
                // grows in the next 500 ms would mean something is still writing to the log.
                System.Threading.Thread.Sleep(1000);
                int logged;
                // Messages is locked while counting because log entries can be added from the
                // link's own thread.
                lock (log.Messages) logged = log.Messages.Count;
                System.Threading.Thread.Sleep(500);
                lock (log.Messages) Assert.Equal(logged, log.Messages.Count);
            }
        }

        [Fact]
        public void TheScannerFindsTheCounterOnItsPortReportsItAndSavesThePort()
        {
            string saved = Path.GetFullPath("ScannerSettings.dssd");
            // Deleting the settings file first ensures the port checked later comes from this scan
            // and not from an earlier run.
            File.Delete(saved);
            var log = new TestLog();
            using (var cable = new PtyCable("/dev/ttyUSB82"))
            using (var counter = new FakeCounter(cable.CounterEnd))
            {
                // The counter answers a DEVICE_SET_LIVE knock with DEVICE_SET_LIVE ACK.
                counter.Reply = frame => frame[9] == 3 && frame[10] == 0 && frame[12] == 1
                    ? FakeCounter.Frame(0xF0, 0xF1, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 2)
                    : null;
                var scanner = new Scanner(log, new BaseProtocol(new CommandObjFactory()));
                var events = new System.Collections.Concurrent.ConcurrentQueue<string>();
                // Starts at -1 so that a final 100 proves a progress report was actually made.
                int progress = -1;
                scanner._ScanEvent += (state, text) => events.Enqueue(state + ": " + text);
                scanner._ScanProgress += p => progress = p;
                try
                {
                    scanner.Start();
                    // The link's reader looks at a newly opened port every 200 ms, as long as the
                    // Scanner waits for the answer, so an answer can come too late; the Scanner
                    // then finds the port on its rescan 5 s later.
                    PtyCable.Wait(() => scanner.State == ScannerState.DeviceFound, "device found", 30000);

                    // Events are recorded as "state: text", so the first and last entries show
                    // where the scan began and ended.
                    Assert.Equal("Info: Starting to Scan...", events.First());
                    Assert.Equal("DeviceFound: Device Found", events.Last());
                    Assert.Equal(100, progress);
                    // The port and the file are awaited separately from the DeviceFound state,
                    // because saving need not be finished when that state is reached.
                    PtyCable.Wait(() => scanner.GetSettings().SBPort == cable.Device && File.Exists(saved), "port saved", 5000);
                }
                finally
                {
                    // Stop runs even if an assertion fails, so the scan ends before the cable is
                    // disposed.
                    scanner.Stop();
                }
                // A fresh Scanner takes its port from the saved file, which shows the setting
                // survives across instances.
                PtyCable.Wait(() => new Scanner(log, new BaseProtocol(new CommandObjFactory())).GetSettings().SBPort == cable.Device, "port restored", 5000);
            }
            // Removes the settings file so later runs start without a saved port.
            File.Delete(saved);
        }

        [Fact]
        public void ACommandPanelButtonSendsItsCommand()
        {
            var log = new TestLog();
            using (var cable = new PtyCable("/dev/ttyUSB83"))
            using (var counter = new FakeCounter(cable.CounterEnd))
            {
                SerComms comms = Link(log, new ReceivedCommands(), cable.Device);
                try
                {
                    using (var form = new CommandForm(comms))
                    {
                        form.Show();
                        // Show and DoEvents create the form and its controls before the buttons
                        // are looked up by name.
                        Application.DoEvents();
                        // "LEDs off": DEVICE_SET_LIVE with function 8.
                        ((Button)form.Controls[StringLookup.db(-1592514678)]).PerformClick();
                        // DEVICE_SET_LIVE is code digits 3,0, with function 8 in bytes 11-12.
                        Assert.Equal(FakeCounter.Frame(0xF0, 0xF1, 0, 0, 0, 0, 0, 0, 0, 3, 0, 0, 8), counter.Next());
                        // "Result clear" of the NVRAM: RESULT_CLEAR with bit 6 of the function block.
                        ((Button)form.Controls[StringLookup.db(-1592514582)]).PerformClick();
                        // Bit 6 is 0x40, sent as the digit bytes 4 and 0 after RESULT_CLEAR's code
                        // digits 3 and 6.
                        Assert.Equal(FakeCounter.Frame(0xF0, 0xF1, 0, 0, 0, 0, 0, 0, 0, 3, 6, 4, 0), counter.Next());
                    }
                }
                finally
                {
                    comms.Close();
                    comms.Dispose();
                }
            }
        }
    }
}
