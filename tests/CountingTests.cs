/*
 * Drives the main window end to end for each counter kind, then checks its rules for an incoming
 * batch. Open gives every test a fresh start with a three-machine clearance whose first machine is
 * selected, and Link builds the device link through the window's MachineFactory with the window's
 * callbacks attached. Serial counters talk over a socat pseudo-terminal pair made by Cable, whose
 * Report runs a bash script from the stubs folder; the LCMS counter is fed by a script on a free
 * TCP port passed in LDX_PORT. The rule tests skip any device and call OnTotalsReceived directly
 * with tallies from Batch, reading results through Rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using BrightIdeasSoftware;
using Cysavel.RealTimeLogCtl.SRC;
using DataEngine;
using LDX.SRC.DataClasses;
using SBProtocol;
using Xunit;
using static SBProtocol.Result_Data;

namespace AbacusApp.Tests
{
    /// <summary>
    /// A batch from each kind of counter, sent by its stand-in device, reaches the selected machine
    /// of a new clearance; then the window's rules for a batch. Without a licence the window builds
    /// no device link, so the tests build it as CreateCommunicator does past that check.
    /// </summary>
    [Collection("StartupFolder")]
    public class CountingTests
    {
        [Fact]
        public void AnSbCounterOnThePortPickedInSettingsStoresNotesThenAnAppendedReportWithBarcodes()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.SB, true);
                // The settings dialog is answered by picking COM7 and saving, so the link built
                // afterwards opens the port that Cable links as COM7.
                answerer.Answer = f =>
                {
                    Ui.Field<ComboBox>(f, "cbmachineSel").SelectedItem = "COM7";
                    Ui.Field<Button>(f, "btnSaveSettings").PerformClick();
                    return DialogResult.OK;
                };
                Ui.Call(form, "SettingsMenuItem_Click", null, EventArgs.Empty);
                OnePokerMachineContainer machine = Ui.Db(form).CurrentPockerMachine;
                try
                {
                    using (var cable = new Cable("COM7"))
                    using (Link(form))
                    {
                        // The first batch lands on the still empty machine: 2 x 50 + 20 = 120,
                        // with no choice dialog.
                        cable.Report("sb", "50:2", "20:1");
                        Ui.WaitFor(() => machine.Sum == 120);

                        // The operator takes longer over the choice than the counter's 500 ms of
                        // silence that ends a report: the report must still be stored once.
                        answerer.Answer = f =>
                        {
                            System.Threading.Thread.Sleep(800);
                            Ui.Field<Button>(f, "btnMoreDetail").PerformClick();
                            return DialogResult.OK;
                        };
                        // Two notes, then after "--" the two barcodes that the assertions below
                        // expect.
                        cable.Report("sb", "100:1", "5:2", "--", "1234567890123456", "6543210987654321");
                        Ui.WaitFor(() => machine.Barcodes.Count >= 2);
                        // Runs pending window messages so everything the report posted to the
                        // window is handled before the assertions.
                        Application.DoEvents();

                        // Only the second report asks, since by then the machine already holds
                        // notes.
                        Assert.Single(answerer.Seen, s => s.StartsWith("ChoiceDialog"));
                        // btnMoreDetail appended rather than replaced: rows of both reports are
                        // present, in ordinal text order, where "50x2" sorts before "5x2".
                        Assert.Equal(new[] { "100x1", "20x1", "50x2", "5x2" }, Rows(machine));
                        Assert.Equal(new[] { "1234567890123456", "6543210987654321" }, machine.Barcodes.Select(b => b.BarCode));
                    }
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void AnMl2vCounterStoresTheNotesOfItsReport()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.ML2V, false);
                // The ML2V link gets its port from the settings field directly, not through the
                // settings dialog.
                Ui.Field<TesterSettings>(form, "settings").Port = "COM8";
                OnePokerMachineContainer machine = Ui.Db(form).CurrentPockerMachine;
                try
                {
                    using (var cable = new Cable("COM8"))
                    using (Link(form))
                    {
                        cable.Report("ml2v", "20:5", "50:1");
                        // 5 x 20 + 50 = 150.
                        Ui.WaitFor(() => machine.Sum == 150);

                        Assert.Equal(new[] { "20x5", "50x1" }, Rows(machine));
                    }
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void ALidixCounterStoresEachNoteAndTicketAndSavesItsImageOnlyWhenTheLicenceAllowsIt()
        {
            // A small temporary file is the image the script sends for ticket 123456; its bytes
            // are compared with the saved copy later.
            string image = Path.GetTempFileName();
            File.WriteAllBytes(image, new byte[] { 66, 77, 1, 2 });
            int port = FreePort();
            // The port goes into this process's environment before the window and link exist, and
            // Run also hands it to the feed script.
            Environment.SetEnvironmentVariable("LDX_PORT", port.ToString());
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.LCMS, true);
                OnePokerMachineContainer machine = Ui.Db(form).CurrentPockerMachine;
                // Where a saved image would go: the image folder, the clearance's displayed name,
                // machine 101 and the ticket number.
                string saved = StartupFiles.Path(Constants.ImageDir, ClearanceExt.DisplayedString(Ui.Db(form).CurrentClearance), "101", "123456.BMP");
                try
                {
                    // A trial's licence does not allow saving images (MainForm2_Shown).
                    using (Link(form))
                    {
                        // 20 + 20 + 50 = 90: the 2 note is not kept, and each note stays its own
                        // row instead of merging.
                        Run("stubs/LDX/feed.sh", port, "CONNECT", "NOTE 20", "NOTE 20", "NOTE 50", "NOTE 2", "TICKET 123456",
                            "IMAGE " + image + " 123456", "CLEAR S1 S2 S39");
                        Ui.WaitFor(() => machine.Sum == 90 && machine.Barcodes.Count == 1);

                        Assert.Equal(new[] { "20x1", "20x1", "50x1" }, Rows(machine));
                        Assert.Equal("123456", machine.Barcodes.Single().BarCode);
                        Assert.False(File.Exists(saved));
                        // Labels are compared with the program's own lookup strings, the stacker
                        // labels with the counts 1 and 4 appended.
                        Assert.Equal(StringLookup.db(-1592515791), Ui.Field<ToolStripStatusLabel>(form, "connectionLabel").Text);
                        Assert.Equal(StringLookup.db(-1592510031) + "1", Ui.Field<Label>(form, "stacker1Label").Text);
                        Assert.Equal(StringLookup.db(-1592510052) + "4", Ui.Field<Label>(form, "stacker2Label").Text);
                    }

                    // As a licence that allows it leaves the setting.
                    Ui.Field<TesterSettings>(form, "settings").TicketSaveImages = true;
                    // A new port and link for the second phase; the first link was disposed at the
                    // end of its using block.
                    port = FreePort();
                    Environment.SetEnvironmentVariable("LDX_PORT", port.ToString());
                    using (Link(form))
                    {
                        Run("stubs/LDX/feed.sh", port, "IMAGE " + image + " 123456");
                        // Only the image is sent this time, and the test waits until the file
                        // appears.
                        Ui.WaitFor(() => File.Exists(saved));

                        Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(saved));
                    }
                }
                finally
                {
                    form.Dispose();
                    // Clearing the variable keeps this port out of later tests run in the same
                    // process.
                    Environment.SetEnvironmentVariable("LDX_PORT", null);
                    File.Delete(image);
                    StartupFiles.Delete(Constants.ImageDir);
                }
            }
        }

        [Fact]
        public void AnImageCounterWatchesItsImageFolderFromStartToExit()
        {
            // The image counter watches the folder given by the drive selection settings; it is
            // created here and deleted with its contents at the end.
            string folder = DriveSelectionForm.GetSettingsFilePath();
            Directory.CreateDirectory(folder);
            // A log of its own, fed like the window's, with the window's messages in order.
            var log = new RTLog();
            // Reading Handle creates the control's window handle before any message is added to
            // it.
            IntPtr handle = log.Handle;
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.GRG, false);
                try
                {
                    Ui.Call(form, "StartImageProcessing");
                    File.WriteAllBytes(Path.Combine(folder, "first.bmp"), new byte[] { 1 });
                    // The first file is seen while watching runs, as a log line ending in its
                    // name.
                    Ui.WaitFor(() => Lines(log).Any(l => l.EndsWith("first.bmp")));

                    // Exiting must stop the watcher: second.bmp, written after the click, may
                    // never reach the log.
                    Ui.Field<ToolStripMenuItem>(form, "exitMenuItem").PerformClick();
                    File.WriteAllBytes(Path.Combine(folder, "second.bmp"), new byte[] { 2 });
                    // Longer than the watcher's half second.
                    System.Threading.Thread.Sleep(1500);
                    Application.DoEvents();

                    Assert.False(form.Visible);
                    Assert.DoesNotContain(Lines(log), l => l.EndsWith("second.bmp"));
                }
                finally
                {
                    form.Dispose();
                    log.Dispose();
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void OnAMachineHoldingDataOverwriteAndAMustOverwriteBatchReplaceItsNotesAndCancelStoresNothing()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.SB, true);
                OnePokerMachineContainer machine = Ui.Db(form).CurrentPockerMachine;
                try
                {
                    // The first batch goes to an empty machine and is stored without a dialog; the
                    // three ChoiceDialogs counted at the end come from btnNewJob, btnRes and
                    // Cancel.
                    Ui.Call(form, "OnTotalsReceived", Batch(new[] { "111" }, 50, 2));

                    Choose(answerer, "btnNewJob");
                    // btnNewJob replaces both the notes and the barcodes.
                    Ui.Call(form, "OnTotalsReceived", Batch(new[] { "222" }, 20, 1));
                    Assert.Equal(new[] { "20x1" }, Rows(machine));
                    Assert.Equal(new[] { "222" }, machine.Barcodes.Select(b => b.BarCode));

                    // The dialog hides this button; its answer still replaces the notes.
                    Choose(answerer, "btnRes");
                    Ui.Call(form, "OnTotalsReceived", Batch(new[] { "333" }, 10, 1));
                    Assert.Equal(new[] { "10x1" }, Rows(machine));
                    Assert.Equal(new[] { "333" }, machine.Barcodes.Select(b => b.BarCode));

                    // A batch flagged must-overwrite replaces the notes without asking.
                    ToTalContainer must = Batch(null, 5, 3);
                    // Null barcodes here leave the stored 333 in place, as the Cancel step's
                    // assertion shows.
                    must.MustOverWrite = true;
                    Ui.Call(form, "OnTotalsReceived", must);
                    Assert.Equal(new[] { "5x3" }, Rows(machine));

                    // Cancel stores nothing and also clears the list's selection.
                    answerer.Answer = f => DialogResult.Cancel;
                    Ui.Call(form, "OnTotalsReceived", Batch(new[] { "444" }, 100, 1));
                    Assert.Equal(new[] { "5x3" }, Rows(machine));
                    Assert.Equal(new[] { "333" }, machine.Barcodes.Select(b => b.BarCode));
                    Assert.Null(Ui.Field<ObjectListView>(form, "machinesListView").SelectedObject);
                    Assert.Equal(3, answerer.Seen.Count(s => s.StartsWith("ChoiceDialog")));
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void OnlyTheCurrencysNotesAreKeptAndTheBatchIsRefusedWithoutSelectionOrOnALockedClearance()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.SB, false);
                ObjectListView list = Ui.Field<ObjectListView>(form, "machinesListView");
                OnePokerMachineContainer machine = Ui.Db(form).CurrentPockerMachine;
                try
                {
                    // Opened without barcodes, so 999 is not stored; 2x7 and 200x1 fall outside
                    // the currency's boxes and are dropped, leaving 5 + 10 + 20 + 50 + 100 = 185.
                    Ui.Call(form, "OnTotalsReceived", Batch(new[] { "999" }, 5, 1, 10, 1, 20, 1, 50, 1, 100, 1, 2, 7, 200, 1));

                    Assert.Equal(new[] { "100x1", "10x1", "20x1", "50x1", "5x1" }, Rows(machine));
                    Assert.Empty(machine.Barcodes);
                    Assert.Equal(185, ((PokerMachineOLVContainer)list.SelectedObject).Sum);
                    Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Ui.Field<ObjectListView>(form, "machineNotesListView").Objects.Cast<BreakDownCont>().Select(b => b.Count));
                    // The total is shown with a format string taken from the program's lookup.
                    Assert.Equal(185.ToString(StringLookup.db(-1592509506)), Ui.Field<TextBox>(form, "totalSumTextBox").Text);
                    Assert.Equal(StringLookup.db(-1592515799) + "1" + StringLookup.db(-1592515783) + "3", Ui.Field<Label>(form, "countedLabel").Text);

                    // With nothing selected the next batch is refused with a message on
                    // messageLabel, and the sum stays 185.
                    list.DeselectAll();
                    Ui.WaitFor(() => Ui.Field<TextBox>(form, "machineSumTextBox").Text == StringLookup.db(-1592508848));
                    Ui.Call(form, "OnTotalsReceived", Batch(null, 50, 1));
                    Assert.Equal(StringLookup.db(-1592508619), Ui.Field<Label>(form, "messageLabel").Text);
                    Assert.Equal(185, machine.Sum);

                    // A new clearance locks the one before it, which the operator then reopens.
                    Clearance first = Ui.Db(form).CurrentClearance;
                    // CreateClearance makes a new current clearance; bookmarking and loading the
                    // first brings it back, which the wait confirms through the selected machine's
                    // ClearanceId.
                    Ui.Call(form, "CreateClearance");
                    Ui.Db(form).BookMarkClearance(first);
                    Ui.Call(form, "LoadBookmarkedClearance");
                    Ui.WaitFor(() => Ui.Db(form).CurrentPockerMachine.ClearanceId == first.Id);
                    Ui.Call(form, "OnTotalsReceived", Batch(null, 50, 1));
                    // On the reopened clearance the refusal comes as a message box rather than on
                    // the label.
                    Assert.Contains("MessageBoxForm: " + StringLookup.db(-1592508637), answerer.Seen);
                    Assert.Equal(185, Ui.Db(form).CurrentPockerMachine.Sum);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void AutoscrollAndSearchFindTheRowsOfAJustLoadedClearance()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Open(answerer, Machine.SB, false);
                TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
                settings.UseExpectedTicket = true;
                settings.Autoscroll = true;
                ObjectListView list = Ui.Field<ObjectListView>(form, "machinesListView");
                try
                {
                    ((PokerMachineOLVContainer)list.SelectedObject).Expected = 70;
                    // The batch's 50 + 20 = 70 meets the Expected just set on machine 101, and
                    // with both settings on the selection is then on 102.
                    Ui.Call(form, "OnTotalsReceived", Batch(null, 50, 1, 20, 1));
                    Assert.Equal(102, ((PokerMachineOLVContainer)list.SelectedObject).ID);

                    // Setting the search text alone selects the matching row.
                    Ui.Field<TextBox>(form, "searchTextBox").Text = "103";
                    Assert.Equal(103, ((PokerMachineOLVContainer)list.SelectedObject).ID);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        /// <summary>
        /// A first start, then a new clearance of machines 101 to 103 made through the window, whose
        /// first machine it selects.
        /// </summary>
        private static MainForm2 Open(DialogAnswerer answerer, Machine kind, bool barcodes)
        {
            Ui.FreshStart();
            MainForm2 form = Ui.StartWindow(answerer);
            TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
            // Settings are changed on the window's own object before CreateClearance, so the new
            // clearance uses the three-machine template.
            settings._Machine = kind;
            settings.UseBarcode = barcodes;
            settings.ClearenceTemplate = new[] { 101, 102, 103 }.Select(n => new SettItem { MachineNo = n }).ToList();
            Ui.Field<TextBox>(form, "operatorTextBox").Text = "Tester";
            Ui.Call(form, "CreateClearance");
            // Waiting for a current machine means the new clearance exists and its first machine
            // is selected before any test goes on.
            Ui.WaitFor(() => Ui.Db(form).CurrentPockerMachine != null);
            return form;
        }

        /// <summary>
        /// What CreateCommunicator does once the licence is found.
        /// </summary>
        private static DeviceCommunicator Link(MainForm2 form)
        {
            TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
            // The factory picks the link type from the machine kind; the caller owns the link and
            // disposes it with using.
            DeviceCommunicator link = Ui.Field<MachineFactory>(form, "machineFactory").Create(settings, settings._Machine);
            DeviceCommunicatorWithImages withImages = link as DeviceCommunicatorWithImages;
            if (withImages != null)
            {
                // Binds the window's OnConnected and OnStackerProgress methods by name, so
                // connection and stacker updates reach the labels the LCMS test reads; other links
                // get no such callbacks.
                withImages.Connected = (Action<bool>)Delegate.CreateDelegate(typeof(Action<bool>), form, "OnConnected");
                withImages.Progress = (Action<Stackers, int>)Delegate.CreateDelegate(typeof(Action<Stackers, int>), form, "OnStackerProgress");
            }
            return link;
        }

        private static ToTalContainer Batch(IEnumerable<string> barcodes, params int[] denominationsAndCounts)
        {
            // Reads the params as denomination, count pairs, so the count of numbers must be even;
            // null barcodes give a tally with BarCodes null, like a report without barcodes.
            var notes = new List<DenominationContainer>();
            for (int i = 0; i < denominationsAndCounts.Length; i += 2)
            {
                notes.Add(new DenominationContainer { Denomination = denominationsAndCounts[i], NotesCount = denominationsAndCounts[i + 1] });
            }
            return new ToTalContainer { Notes = notes, BarCodes = barcodes == null ? null : barcodes.ToList() };
        }

        /// <summary>
        /// The machine's stored note rows as "denominationxcount", in text order, leaving out the
        /// empty row a reset leaves.
        /// </summary>
        private static string[] Rows(OnePokerMachineContainer machine)
        {
            // The ordinal sort makes the result independent of storage order, e.g. "100x1" before
            // "20x1" before "50x2" before "5x2".
            return machine.Notes.Where(n => n.Count > 0).Select(n => n.Denomination + "x" + n.Count).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// Answers the next ChoiceDialog with one of its buttons.
        /// </summary>
        private static void Choose(DialogAnswerer answerer, string button)
        {
            answerer.Answer = f =>
            {
                // OnClick is invoked by reflection because PerformClick raises nothing on a button
                // that cannot be selected, as a hidden one cannot.
                Ui.Call(Ui.Field<Button>(f, button), "OnClick", EventArgs.Empty);
                return DialogResult.OK;
            };
        }

        private static IEnumerable<string> Lines(RTLog log)
        {
            // The log's first control is its ListBox; ToList copies the lines so later additions
            // do not disturb a check.
            return ((ListBox)log.Controls[0]).Items.Cast<string>().ToList();
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port, which is read back before the
            // listener stops.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Runs a stand-in device's script from the checkout with bash and waits for it.
        /// </summary>
        internal static void Run(string script, int ldxPort, params string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the first one holding stubs; TrimEnd lets
            // GetDirectoryName go up a level when the path ends with a slash.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            var start = new ProcessStartInfo("bash") { UseShellExecute = false };
            // Each argument is quoted so one holding spaces stays a single argument to the script.
            start.Arguments = string.Join(" ", new[] { Path.Combine(dir, script) }.Concat(args).Select(a => "\"" + a + "\""));
            start.EnvironmentVariables["LDX_PORT"] = ldxPort.ToString();
            using (Process p = Process.Start(start))
            {
                p.WaitForExit();
                // A failing script fails the test.
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>
        /// The counter's cable: a socat pair of pseudo-terminals, linked as the port name in the
        /// current folder (where the program opens it) and as the counter's end beside it.
        /// </summary>
        private sealed class Cable : IDisposable
        {
            private readonly Process _socat;
            private readonly string _port;
            private readonly string _counter;

            public Cable(string port)
            {
                _port = port;
                // The counter's end sits beside the port link under the same name plus .counter;
                // stale links are deleted first so the wait below sees only the new ones.
                _counter = port + ".counter";
                File.Delete(_port);
                File.Delete(_counter);
                // raw with echo off passes report bytes through unchanged in both directions.
                _socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + _port + " pty,raw,echo=0,link=" + _counter) { UseShellExecute = false });
                Ui.WaitFor(() => File.Exists(_port) && File.Exists(_counter));
            }

            public void Report(string kind, params string[] args)
            {
                // 0 goes in as LDX_PORT since a serial report needs no TCP port; the script gets
                // the full path of the counter's end.
                Run("stubs/counter/report.sh", 0, new[] { kind, Path.GetFullPath(_counter) }.Concat(args).ToArray());
            }

            public void Dispose()
            {
                // Sends TERM to socat and waits for it to end before removing both links.
                Process.Start("kill", "-TERM " + _socat.Id).WaitForExit();
                _socat.WaitForExit();
                _socat.Dispose();
                File.Delete(_port);
                File.Delete(_counter);
            }
        }
    }
}
