/*
 * Drives the main window through the same private handlers that its menu items and toolbar buttons
 * call, reached by name through Ui.Call, with its private controls and fields read through
 * Ui.Field. Run starts each test from a fresh database and startup folder, while Start opens a
 * window over whatever state is already there, which lets a test check what survives a restart.
 * Each modal dialog is answered by a DialogAnswerer through its Answer function, and the dialogs
 * it sees are recorded in Seen in order, so tests compare that list with the message boxes they
 * expect, built by Box from lookup captions. Expected texts, file names and formats come from
 * StringLookup, so the tests stay in step with the program's own strings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BrightIdeasSoftware;
using Cysavel.RealTimeLogCtl.SRC;
using DataEngine;
using DataEngine.SRC.Containers.Settings;
using LDX.SRC.DataClasses;
using LDX.SRC.ImageProc;
using SBProtocol;
using ServiceStack.OrmLite;
using Xunit;
using BarcodeContainer = DataEngine.BarcodeContainer;

namespace AbacusApp.Tests
{
    /// <summary>
    /// The clearance jobs of the main window (new, reopen, import, manage, delete, export, print,
    /// exit), each run from the handler its menu item or toolbar button calls, on a fresh database.
    /// </summary>
    [Collection("StartupFolder")]
    public class ClearanceJobsTests
    {
        /// <summary>
        /// Collects device-side log messages; the exit test expects none after the image processor
        /// has stopped.
        /// </summary>
        private sealed class LdxLog : ILogLDX
        {
            public readonly List<string> Messages = new List<string>();

            public void SendAsync(MessageLevel level, string message)
            {
                Messages.Add(message);
            }
        }

        /// <summary>
        /// Resets to a fresh start before opening the window; Start alone keeps the database and
        /// files of the previous window.
        /// </summary>
        private static void Run(Action<MainForm2, DialogAnswerer> job)
        {
            Ui.FreshStart();
            Start(job);
        }

        /// <summary>
        /// A given answer replaces the answerer's default before the window starts, so dialogs
        /// shown during start-up are answered by it too; Seen is cleared afterwards, so only the
        /// job's dialogs are recorded. The form is disposed even when an assertion fails, and then
        /// the answerer.
        /// </summary>
        private static void Start(Action<MainForm2, DialogAnswerer> job, Func<Form, DialogResult> answer = null)
        {
            using (var answerer = new DialogAnswerer())
            {
                answerer.Answer = answer ?? answerer.Answer;
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    answerer.Seen.Clear();
                    job(form, answerer);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces the template in the window's own settings object, so new clearances get one
        /// machine per number n, named "M" followed by n, which is why the rows read like "101:
        /// M101".
        /// </summary>
        private static TesterSettings Settings(MainForm2 form, params int[] template)
        {
            TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
            settings.ClearenceTemplate = template.Select(n => new SettItem { MachineNo = n, MachineName = "M" + n }).ToList();
            return settings;
        }

        private static void SetField(object owner, string name, object value)
        {
            // GetField returns null for a name the type lacks, so a wrong name ends in a
            // NullReferenceException rather than a silent no-op.
            owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
        }

        /// <summary>The toolbar's New clearance, answered Yes, by the given operator on the given day.</summary>
        private static Clearance NewClearance(MainForm2 form, DialogAnswerer answerer, string operatorName, DateTime? day = null)
        {
            Ui.Field<TextBox>(form, "operatorTextBox").Text = operatorName;
            if (day.HasValue)
            {
                Ui.Field<DateTimePicker>(form, "datePicker").Value = day.Value;
            }
            // Yes is left as the answer after the call returns, so later dialogs in the test are
            // answered Yes unless a test sets another answer.
            answerer.Answer = f => DialogResult.Yes;
            Ui.Call(form, "NewClearanceButton_Click", null, EventArgs.Empty);
            return Ui.Db(form).CurrentClearance;
        }

        /// <summary>Stores a batch for one machine of the current clearance, as ProcessTotals does.</summary>
        private static void Count(MainForm2 form, int machineNumber, string[] barcodes, params NoteContainer[] notes)
        {
            DbManager db = Ui.Db(form);
            // Single throws when the current clearance has no machine, or more than one, with that
            // number, so Count fails loudly on a wrong number.
            db.CurrentPockerMachine = db.CurrentClearance.MachineConts.Single(m => m.PockerMachineNumber == machineNumber);
            db.AddBarcodesBulk(barcodes.Select(code => new BarcodeContainer { BarCode = code }).ToArray());
            db.AddNotesBulk(notes);
        }

        private static string[] Rows(MainForm2 form)
        {
            // Each row is the container's ToString, for example "101: M101" for machine 101 named
            // M101.
            return Ui.Field<ObjectListView>(form, "machinesListView").Objects.Cast<PokerMachineOLVContainer>().Select(m => m.ToString()).ToArray();
        }

        private static string Label(MainForm2 form)
        {
            return Ui.Field<Label>(form, "clearanceLabel").Text;
        }

        private static string Box(int caption)
        {
            // Matches the text the answerer records for a message box, whose caption comes from
            // the lookup.
            return "MessageBoxForm: " + StringLookup.db(caption);
        }

        [Fact]
        public void ANewClearanceNeedsAnOperatorAndIsBuiltFromTheTemplateSavedBookmarkedUnlockedAndShown()
        {
            Run((form, answerer) =>
            {
                Settings(form, 101, 102, 103);
                // The question, then the notice that an operator is needed.
                NewClearance(form, answerer, "");
                // Nothing is stored when the operator is empty, as the next line checks.
                Assert.Equal(new[] { Box(-1592509217), Box(-1592509217) }, answerer.Seen);
                Assert.Empty(Ui.Db(form).GetAllClearances());

                // With an operator and a date, the stored clearance gets serial number 1, that
                // date, a bookmark, no lock, and fills the machine list and the label.
                Clearance shown = NewClearance(form, answerer, "Ann", new DateTime(2026, 3, 14));

                Clearance stored = Ui.Db(form).GetAllClearances().Single();
                Assert.Equal(1, stored.SerialNumber);
                Assert.Equal("Ann", stored.OperatorName);
                Assert.Equal(new DateTime(2026, 3, 14), stored.Date.Date);
                Assert.Equal(stored.Id, Ui.Db(form).GetBookMarkedClearance().Id);
                Assert.False(Ui.Db(form).IsClearanceLocked(stored));
                Assert.Equal(stored.Id, shown.Id);
                Assert.Equal(new[] { "101: M101", "102: M102", "103: M103" }, Rows(form));
                Assert.Equal(ClearanceExt.DisplayedString(stored), Label(form));
                Assert.True(Ui.Field<ToolStripButton>(form, "exportButton").Enabled);
                Assert.True(Ui.Field<ToolStripButton>(form, "printButton").Enabled);
            });
        }

        [Fact]
        public void ExpectedValuesComeFromTheCsvAndAMissingMachineOrFileIsReported()
        {
            // GetTempFileName creates the file, so the finally block always has a file path to
            // delete.
            string csv = Path.GetTempFileName();
            try
            {
                Run((form, answerer) =>
                {
                    TesterSettings settings = Settings(form, 101, 102, 103);
                    // Writes the format file named "jobs_layout", which the finally block deletes
                    // under its full name, "jobs_layout.format_file".
                    StartupFiles.WriteFormatFile("jobs_layout", 1.0);
                    // The CSV lists machines 101 and 102 only, so machine 103 of the template has
                    // no expected values.
                    File.WriteAllText(csv, "Machine,Name,Cash,Tickets\n101,M101,250,4\n102,M102,120,2\n");
                    settings.UseVariants = true;
                    settings.UseExpectedTicket = true;
                    settings.ExpectedValsFile = csv;
                    settings.ExpectedFormatFile = "jobs_layout";
                    Ui.Field<TextBox>(form, "operatorTextBox").Text = "Ann";

                    // What New clearance runs once the expected-values file is picked.
                    Ui.Call(form, "CreateClearance");
                    Clearance first = Ui.Db(form).GetFilledClearance(Ui.Db(form).GetBookMarkedClearance().Id);
                    Assert.True(first.IsUsedExpected);
                    Assert.Equal(csv, first.ExpectedValFile);
                    Assert.Equal("jobs_layout", first.FormatFile);
                    // Machine 103 gets int.MinValue for both the cash and the ticket values, shown
                    // as -2147483648.
                    Assert.Equal(new[] { "101 250 4", "102 120 2", "103 -2147483648 -2147483648" },
                        first.MachineConts.Select(m => m.PockerMachineNumber + " " + m.Expected + " " + m.ExpectedTickets));
                    ListBox log = Ui.Field<RTLog>(form, "realTimeLog").Controls.OfType<ListBox>().Single();
                    string missing = StringLookup.db(-1592509973) + "103" + StringLookup.db(-1592510012);
                    // The log's ListBox is waited on rather than read at once, and the warning
                    // line has to end with the lookup text that wraps the number 103.
                    Ui.WaitFor(() => log.Items.Cast<string>().Any(line => line.EndsWith("Warning: " + missing)));
                    // The missing machine gives only a log warning and no dialog.
                    Assert.Empty(answerer.Seen);

                    // With the CSV gone, the same call shows the same message box twice but still
                    // creates clearance 2, with no expected values and the full template.
                    File.Delete(csv);
                    Ui.Call(form, "CreateClearance");
                    Assert.Equal(new[] { Box(-1592510105), Box(-1592510105) }, answerer.Seen);
                    Clearance second = Ui.Db(form).GetFilledClearance(Ui.Db(form).GetBookMarkedClearance().Id);
                    Assert.Equal(2, second.SerialNumber);
                    Assert.All(second.MachineConts, m => Assert.Equal(int.MinValue, m.Expected));
                    Assert.Equal(new[] { "101: M101", "102: M102", "103: M103" }, Rows(form));
                });
            }
            finally
            {
                File.Delete(csv);
                StartupFiles.Delete("jobs_layout.format_file");
            }
        }

        [Fact]
        public void TheBookmarkedClearanceIsShownAgainOnTheNextStart()
        {
            // Captured inside the first window so that the second window, opened with Start and so
            // over the same database, can be compared with it.
            Clearance created = null;
            Run((form, answerer) =>
            {
                Settings(form, 7, 8);
                created = NewClearance(form, answerer, "Ann");
            });
            Start((form, answerer) =>
            {
                Assert.Equal(ClearanceExt.DisplayedString(created), Label(form));
                Assert.Equal(new[] { "7: M7", "8: M8" }, Rows(form));
                Assert.Equal(created.Id, Ui.Db(form).CurrentClearance.Id);
                // The operator box is filled again from the bookmarked clearance.
                Assert.Equal("Ann", Ui.Field<TextBox>(form, "operatorTextBox").Text);
            });
        }

        [Fact]
        public void AnImportAtStartRebuildsTheArchivedDaysAndReopensTheLastCurrentClearance()
        {
            // The three names come from the lookup as the program uses them; the test only creates
            // and deletes files under them.
            string runnerFile = StringLookup.Decode(-1592518527);
            string importerFile = StringLookup.gh(-2144079041);
            string repository = StringLookup.gh(-2144078910);
            try
            {
                Clearance last = null;
                Run((form, answerer) =>
                {
                    Settings(form, 1);
                    // Made on 9 February 2026 so that the first archived day can take the same
                    // date.
                    last = NewClearance(form, answerer, "Ann", new DateTime(2026, 2, 9));
                });

                // The archive of the older version: the last clearance's day and a later one.
                var log = new TestLog();
                var storage = new DataStorage(log);
                foreach (int id in new[] { 1, 2 })
                {
                    // Day 1 takes the date of the clearance made above, and day 2 falls on 10
                    // February at 08:00.
                    var day = new OneDayClearenceHolder { ClearenceID = id, OperatorName = "Op" + id, ClrTime = id == 1 ? last.Date : new DateTime(2026, 2, 10, 8, 0, 0) };
                    day.SetILog(log);
                    // Machines are numbered id × 10 + 1 and id × 10 + 2, so day 1 has 11 and 12,
                    // and day 2 has 21 and 22.
                    foreach (int number in new[] { id * 10 + 1, id * 10 + 2 })
                    {
                        var machine = new ClearenceContainer { Parent = day, ID = number, Name = "Reel" + number, Expected = 300 };
                        // Day 2 gets 20 × 6; the 50 with a count of 0 added next does not show up
                        // among the notes expected after the import.
                        machine.AddCount(20, id * 3);
                        machine.AddCount(50, 0);
                        machine.BarCodes.Add(new SBProtocol.BarcodeContainer { BarCode = "T" + number });
                        day._ClrConts.Add(machine);
                    }
                    storage.Add(day);
                }
                // Empty files with the runner and importer names are enough to set off the import
                // at start-up.
                File.WriteAllText(StartupFiles.Path(runnerFile), "");
                File.WriteAllText(StartupFiles.Path(importerFile), "");

                // The import question is answered Yes while the window starts.
                Start((form, answerer) =>
                {
                    // Waits until the importer file has been moved into the repository, the window
                    // shows day 1's machines, and only the main window is open; only the dialog
                    // whose title matches the import question is answered Yes, and every other
                    // dialog gets Cancel.
                    Ui.WaitFor(() => File.Exists(StartupFiles.Path(repository, importerFile)) && Rows(form).SequenceEqual(new[] { "11: Reel11", "12: Reel12" }) && Application.OpenForms.Count == 1);

                    Assert.True(form.Enabled);
                    Assert.False(File.Exists(StartupFiles.Path(importerFile)));
                    List<Clearance> all = Ui.Db(form).GetAllClearances().OrderBy(c => c.SerialNumber).ToList();
                    // Only the two archived days are there, as clearances 1 and 2 with their
                    // operators, so the clearance made by Ann before the import is no longer among
                    // them.
                    Assert.Equal(new[] { "1 Op1", "2 Op2" }, all.Select(c => c.SerialNumber + " " + c.OperatorName));
                    Clearance later = Ui.Db(form).GetFilledClearance(all[1].Id);
                    Assert.Equal(new DateTime(2026, 2, 10, 8, 0, 0), later.Date);
                    Assert.True(later.IsUsedExpected);
                    // Each line reads number, name, expected amount, notes as denomination x
                    // count, then barcodes; day 2 gives 20x6 and one barcode per machine.
                    Assert.Equal(new[] { "21 Reel21 300 20x6 T21", "22 Reel22 300 20x6 T22" }, later.MachineConts.Select(m =>
                        m.PockerMachineNumber + " " + m.PokerMachineName + " " + m.Expected + " " +
                        string.Join(",", m.Notes.Select(n => n.Denomination + "x" + n.Count)) + " " + string.Join(",", m.Barcodes.Select(b => b.BarCode))));

                    // The day that matches the date of the last current clearance is shown,
                    // bookmarked and made current.
                    Assert.Equal(ClearanceExt.DisplayedString(all[0]), Label(form));
                    Assert.Equal(all[0].Id, Ui.Db(form).GetBookMarkedClearance().Id);
                    Assert.Equal(all[0].Id, Ui.Db(form).CurrentClearance.Id);
                }, f => f.Text == StringLookup.Decode(-1592515150) ? DialogResult.Yes : DialogResult.Cancel);
            }
            finally
            {
                StartupFiles.Delete(runnerFile, importerFile, repository);
            }
        }

        /// <summary>
        /// Works a dialog from its own message loop: the answerer leaves it open, and the action runs
        /// after the answerer's tick, so the dialogs the action opens are answered as well.
        /// </summary>
        private static DialogResult WorkOn(DialogAnswerer answerer, Form dialog, Action action)
        {
            // The answerer is told to keep the dialog, and the closing handler below cancels the
            // first close and then removes itself, so the dialog stays up once and any later close
            // goes through.
            answerer.Keep(dialog);
            FormClosingEventHandler keepOpen = null;
            keepOpen = (s, e) =>
            {
                e.Cancel = true;
                dialog.FormClosing -= keepOpen;
            };
            dialog.FormClosing += keepOpen;
            // BeginInvoke queues the action on the dialog's own message loop, so it runs while the
            // dialog is showing; returning None gives the dialog no result.
            dialog.BeginInvoke(action);
            return DialogResult.None;
        }

        [Fact]
        public void TheClearancesDialogShowsThemByDayBookmarksThePickedOneAndDeletesTheRemovedOnes()
        {
            Run((form, answerer) =>
            {
                Settings(form, 5);
                DateTime today = DateTime.Today;
                // Clearances 800, 400 and 3 days old; the first two are more than a year old, and
                // the second of them is the one picked.
                Clearance[] made = new[] { today.AddDays(-800), today.AddDays(-400), today.AddDays(-3) }.Select(day => NewClearance(form, answerer, "Ann", day)).ToArray();
                ToolStripMenuItem menuItem = Ui.Field<ToolStripMenuItem>(form, "clearancesMenuItem");
                string[] tree = null;

                // Tools > Clearances: the second clearance is picked with a double-click.
                answerer.Answer = f => WorkOn(answerer, f, () =>
                {
                    List<Descriptor> listed = ((ClearancesForm)f).CollectResultData();
                    // Tree paths are sorted so the comparison below does not depend on the tree's
                    // order.
                    tree = listed.Select(d => d.treeNode.FullPath).OrderBy(path => path).ToArray();
                    TreeNode picked = listed.Single(d => d.ID == made[1].Id).treeNode;
                    // The node is selected before OnSelect is called.
                    picked.TreeView.SelectedNode = picked;
                    Ui.Call(f, "OnSelect", picked.TreeView, EventArgs.Empty);
                });
                menuItem.PerformClick();

                // The expected path is year, English month name, day, then the clearance's
                // ToString, joined by backslashes, the TreeView's default path separator.
                Assert.Equal(made.Select(c => c.Date.Year + "\\" + c.Date.ToString("MMMM", CultureInfo.InvariantCulture) + "\\" + c.Date.Day + "\\" + c).OrderBy(path => path), tree);
                Assert.Equal(made[1].Id, Ui.Db(form).GetBookMarkedClearance().Id);
                Assert.Equal(ClearanceExt.DisplayedString(made[1]), Label(form));

                // Again: the clearances older than a year are removed (Yes) and the result saved.
                bool closedAfterSave = false;
                // The clearances dialog is worked on from its own loop, and every other dialog,
                // such as the removal question, is answered Yes.
                answerer.Answer = f => f is ClearancesForm ? WorkOn(answerer, f, () =>
                {
                    Ui.Call(f, "OnRemoveReports", null, EventArgs.Empty);
                    Ui.Call(f, "OnEnd", null, EventArgs.Empty);
                    // The dialog should be hidden once OnEnd has saved; if it is still visible it
                    // is disposed here, and the assertion below fails.
                    closedAfterSave = !f.Visible;
                    if (!closedAfterSave)
                    {
                        f.Dispose();
                    }
                }) : DialogResult.Yes;
                menuItem.PerformClick();

                // The wait dialog of the deletion has closed and left the dialogs usable.
                Assert.True(closedAfterSave);
                Assert.True(form.Enabled);

                // Only the 3-day-old clearance remains, the bookmarked one was among those
                // removed, so there is no bookmark and the machine list is empty.
                Assert.Equal(new[] { made[2].Id }, Ui.Db(form).GetAllClearances().Select(c => c.Id));
                Assert.Null(Ui.Db(form).GetBookMarkedClearance());
                Assert.Empty(Rows(form));
            });
        }

        [Fact]
        public void DeletingTheCurrentClearanceRemovesItWithItsMachinesNotesAndBarcodesAndEmptiesThePanels()
        {
            Run((form, answerer) =>
            {
                TesterSettings settings = Settings(form, 1, 2);
                settings.DisplayDeleteClearanceButton = true;
                // The kept clearance gets barcode K1 and 5 × 2 on machine 1, and the one to delete
                // gets two barcodes and 50 × 3 on machine 2.
                Clearance kept = NewClearance(form, answerer, "Ann");
                Count(form, 1, new[] { "K1" }, new NoteContainer { Denomination = 5, Count = 2 });
                Clearance deleted = NewClearance(form, answerer, "Bob");
                Count(form, 2, new[] { "D1", "D2" }, new NoteContainer { Denomination = 50, Count = 3 });
                // Machine ids are taken before the deletion so that leftover rows can be searched
                // for afterwards.
                int[] machineIds = deleted.MachineConts.Select(m => m.Id).ToArray();
                Assert.True(Ui.Field<ToolStripButton>(form, "deleteClearanceButton").Enabled);

                answerer.Answer = f => DialogResult.Yes;
                Ui.Call(form, "DeleteClearanceButton_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { kept.Id }, Ui.Db(form).GetAllClearances().Select(c => c.Id));
                // Queries the tables directly through an OrmLite connection, so machines, notes or
                // barcodes left without their clearance would show up here.
                using (var db = Ui.Db(form).GetDb())
                {
                    Assert.Empty(db.Select<OnePokerMachineContainer>(m => machineIds.Contains(m.Id)));
                    Assert.Empty(db.Select<NoteContainer>(n => machineIds.Contains(n.OnePokerMachineContainerId)));
                    Assert.Empty(db.Select<BarcodeContainer>(b => machineIds.Contains(b.OnePokerMachineContainerId)));
                }
                // The kept clearance's barcode is untouched by the deletion.
                Assert.Equal(new[] { "K1" }, Ui.Db(form).GetFilledClearance(kept.Id).MachineConts[0].Barcodes.Select(b => b.BarCode));
                Assert.Empty(Rows(form));
                Assert.Equal(string.Empty, Label(form));
                Assert.Equal(0, Ui.Field<ObjectListView>(form, "barcodesListView").GetItemCount());
                // The totals list may still hold rows, but each one has a count of 0.
                Assert.All(Ui.Field<ObjectListView>(form, "totalNotesListView").Objects.Cast<BreakDownCont>(), b => Assert.Equal(0, b.Count));
                Assert.False(Ui.Field<ToolStripButton>(form, "deleteClearanceButton").Enabled);
                Assert.False(Ui.Field<ToolStripButton>(form, "exportButton").Enabled);
                Assert.False(Ui.Field<ToolStripButton>(form, "printButton").Enabled);
            });
        }

        /// <summary>Answers the folder dialog with the folder and any other dialog Yes.</summary>
        private static Func<Form, DialogResult> PickFolder(string folder)
        {
            return f =>
            {
                // Reads the private "owner" field of the dialog form; the null-conditional lets
                // forms without that field, or with another kind of owner, fall through to Yes.
                FolderBrowserDialog browser = f.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) as FolderBrowserDialog;
                if (browser != null)
                {
                    browser.SelectedPath = folder;
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            };
        }

        [Fact]
        public void AnExportWritesTheCountedMachinesInTheLayoutOfTheConfiguredSoftware()
        {
            // A unique folder under the temp path; the expected file's path is that folder path
            // with a lookup suffix appended.
            string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            string file = folder + StringLookup.db(-1592515307);
            try
            {
                Run((form, answerer) =>
                {
                    // The machine software whose report goes into a chosen folder.
                    TesterSettings settings = Settings(form, 101, 102, 103);
                    settings.PokerMachineSoftware = StringLookup.db(-1592516106);
                    Clearance clearance = NewClearance(form, answerer, "Ann");
                    // Machine 101 comes to 20 × 3 + 50 × 2 = 160, machine 103 comes to 100 × 1 =
                    // 100, and machine 102 is not counted, so it has no line.
                    Count(form, 101, new string[0], new NoteContainer { Denomination = 20, Count = 3 }, new NoteContainer { Denomination = 50, Count = 2 });
                    Count(form, 103, new[] { "T1" }, new NoteContainer { Denomination = 100, Count = 1 });
                    // Cleared so that only the export's dialogs are recorded: a message box, the
                    // folder browser and a second message box.
                    answerer.Seen.Clear();
                    answerer.Answer = PickFolder(folder);

                    Ui.Call(form, "ExportButton_Click", null, EventArgs.Empty);

                    // The amount is written in the amount format without its first character.
                    string separator = StringLookup.db(-1592515542);
                    string format = StringLookup.db(-1592509506);
                    Assert.Equal(new[]
                    {
                        clearance.Date.ToString(StringLookup.db(-1592515362)),
                        "101" + separator + 160.ToString(format).Substring(1),
                        "103" + separator + 100.ToString(format).Substring(1)
                    }, File.ReadAllLines(file));
                    Assert.Equal(new[] { Box(-1592508637), "DialogForm: Browse For Folder", Box(-1592517767) }, answerer.Seen);
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void AFolderExportWhoseFolderDialogIsCancelledOnTheNextCallWritesNothing()
        {
            string folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            string file = folder + StringLookup.db(-1592515307);
            try
            {
                Run((form, answerer) =>
                {
                    Settings(form, 101);
                    NewClearance(form, answerer, "Ann");
                    Count(form, 101, new string[0], new NoteContainer { Denomination = 20, Count = 1 });
                    // The transfer keeps its dialogs from one call to the next.
                    var transfer = new ClearanceTransfer(Ui.Field<ObjectListView>(form, "machinesListView"), Ui.Db(form));
                    transfer.SetReportType(StringLookup.db(-1592516106));
                    answerer.Answer = PickFolder(folder);
                    transfer.ExportFile();
                    Assert.True(File.Exists(file));
                    File.Delete(file);

                    // The second call is answered Cancel, so no file is written.
                    answerer.Answer = f => DialogResult.Cancel;
                    transfer.ExportFile();
                    Assert.False(File.Exists(file));
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>Draws the pages on bitmaps, with no printing lines under the header.</summary>
        private static Bitmap[] PrintPages(Action<PrintPageEventArgs> printPage)
        {
            // The printing settings file is deleted first, so pages are drawn with the settings
            // used when that file is missing.
            File.Delete(PrintingSettings.PrintingSettingsFile);
            List<Bitmap> pages = new List<Bitmap>();
            PrintPageEventArgs args;
            do
            {
                // Each page is a fresh white 850 × 1100 bitmap, with both the margin and page
                // bounds set to the whole page and no page settings.
                Bitmap page = new Bitmap(850, 1100);
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    args = new PrintPageEventArgs(g, new Rectangle(0, 0, 850, 1100), new Rectangle(0, 0, 850, 1100), null);
                    printPage(args);
                }
                pages.Add(page);
            }
            while (args.HasMorePages && pages.Count < 5);
            return pages.ToArray();
        }

        /// <summary>Whether anything is drawn between the two heights.</summary>
        private static bool Ink(Bitmap page, int top, int bottom)
        {
            // Scans rows from top up to, but not including, bottom, over the full width; any pixel
            // darker than half brightness counts as ink.
            for (int y = top; y < bottom; y++)
            {
                for (int x = 0; x < page.Width; x++)
                {
                    if (page.GetPixel(x, y).GetBrightness() < 0.5f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Without printing lines the header ends at 90 and machine row n is drawn at 120 + (n - 1) * 20.
        private static int Row(int n)
        {
            // For example, row 45 is drawn at 120 + 44 × 20 = 1000, and row 46 at 1020.
            return 120 + (n - 1) * 20;
        }

        [Fact]
        public void PrintingDrawsTheHeaderTheMachinesOverTwoPagesTheTotalsAndTheBreakdown()
        {
            Run((form, answerer) =>
            {
                // With 46 machines, page 1 holds rows 1 to 45 and nothing from 1020 down, and page
                // 2 begins with machine 46 at 120.
                Settings(form, Enumerable.Range(1, 46).ToArray());
                NewClearance(form, answerer, "Ann");
                Count(form, 46, new string[0], new NoteContainer { Denomination = 50, Count = 2 });

                Bitmap[] pages = PrintPages(args => Ui.Call(form, "OnPrintPage", null, args));

                // Page 1: the header and rows 1 to 45. Page 2: the header, row 46, the totals,
                // the breakdown title and rows, and the three sign-off labels.
                Assert.Equal(2, pages.Length);
                Assert.True(Ink(pages[0], 20, 110));
                Assert.True(Ink(pages[0], Row(45), Row(45) + 15));
                Assert.False(Ink(pages[0], Row(46), 1100));
                Assert.True(Ink(pages[1], 20, 110));
                Assert.True(Ink(pages[1], Row(1), Row(1) + 15));
                Assert.True(Ink(pages[1], Row(2), Row(2) + 20));
                Assert.True(Ink(pages[1], Row(4), Row(4) + 20));
                Assert.True(Ink(pages[1], Row(6), Row(11)));
                Assert.True(Ink(pages[1], Row(15), Row(22)));
                // Nothing is drawn on page 2 below Row(22) = 540.
                Assert.False(Ink(pages[1], Row(22), 1100));
                // The page counter ends at 2.
                Assert.Equal(2, Ui.Field<int>(form, "printPageNumber"));
            });
        }

        [Fact]
        public void TheBreakdownMovesToTheNextPageWhenFewerThanTenRowsAreLeftUnderTheTotals()
        {
            Func<int, Bitmap[]> print = machines =>
            {
                // Built in memory and printed through ClearancePrinter with default settings,
                // without the window or the database.
                var clearance = new Clearance { SerialNumber = 3, Date = new DateTime(2026, 5, 1), OperatorName = "Ann" };
                clearance.MachineConts = Enumerable.Range(1, machines).Select(n => new OnePokerMachineContainer { PockerMachineNumber = n, PokerMachineName = "M" + n }).ToList();
                var printer = new ClearancePrinter(clearance, new TesterSettings());
                return PrintPages(args => printer.PrintPage(null, args));
            };

            // With 34 machines everything fits on one page, with ink between Row(37) = 840 and
            // Row(39) = 880.
            Bitmap[] pages = print(34);
            Assert.Single(pages);
            Assert.True(Ink(pages[0], Row(37), Row(39)));

            // With 35 machines, page 1 ends with ink between 820 and 840 and nothing below, and
            // the rest goes to page 2, with ink between Row(3) = 160 and Row(5) = 200.
            pages = print(35);
            Assert.Equal(2, pages.Length);
            Assert.True(Ink(pages[0], Row(36), Row(37)));
            Assert.False(Ink(pages[0], Row(37), 1100));
            Assert.True(Ink(pages[1], Row(3), Row(5)));
        }

        [Fact]
        public void ExitClosesTheWindowStoppingTheImageProcessorAndDisposingTheDeviceLink()
        {
            string folder = Path.Combine(Path.GetTempPath(), "images-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The old value is restored in the finally block.
            string oldPort = Environment.GetEnvironmentVariable("LDX_PORT");
            // Binding to port 0 gets a free port from the system; the listener is stopped at once
            // so that the device link can use that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            try
            {
                Run((form, answerer) =>
                {
                    var log = new LdxLog();
                    var processor = new DirectoryImageProcessor(log);
                    processor.Start(folder);
                    SetField(form, "imageProcessor", processor);
                    // Set before the device link is created through the window's machine factory.
                    Environment.SetEnvironmentVariable("LDX_PORT", port.ToString());
                    SetField(form, "communicator", Ui.Field<MachineFactory>(form, "machineFactory").Create(Ui.Field<TesterSettings>(form, "settings"), Machine.LCMS));
                    using (var feeder = new TcpClient())
                    {
                        // Connect throws when nothing is listening, so it checks that the link has
                        // opened the port before exit.
                        feeder.Connect(IPAddress.Loopback, port);
                    }

                    Ui.Field<ToolStripMenuItem>(form, "exitMenuItem").PerformClick();

                    Ui.WaitFor(() => form.IsDisposed);
                    // A file dropped after exit, and a tick by hand, log nothing, which shows that
                    // the processor was stopped.
                    File.WriteAllBytes(Path.Combine(folder, "ticket.bmp"), new byte[] { 1 });
                    processor.Tick();
                    Assert.Empty(log.Messages);
                    // Start throws while the port is still bound, so this checks that the link
                    // released it on exit.
                    var again = new TcpListener(IPAddress.Loopback, port);
                    again.Start();
                    again.Stop();
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("LDX_PORT", oldPort);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void SerialNumbersFollowTheHighestStoredOneAndOnlyTheNewestClearanceStaysUnlocked()
        {
            Run((form, answerer) =>
            {
                TesterSettings settings = Settings(form, 1, 2);
                settings.DisplayDeleteClearanceButton = true;
                Clearance first = NewClearance(form, answerer, "Ann");
                DbManager db = Ui.Db(form);
                // A clearance with serial number 41 is saved directly, so the next new clearance
                // gets 42 while the first keeps 1.
                db.SaveClearance(db.CreateClearance(new DateTime(2025, 1, 1), 41, "Old", null), true);
                Clearance newest = NewClearance(form, answerer, "Bob");

                Assert.Equal(1, first.SerialNumber);
                Assert.Equal(42, newest.SerialNumber);
                Assert.True(Ui.Field<ToolStripButton>(form, "deleteClearanceButton").Enabled);
                Assert.True(Ui.Field<ToolStripButton>(form, "resetMachineButton").Enabled);
                Assert.Equal(ObjectListView.CellEditActivateMode.SingleClick, Ui.Field<ObjectListView>(form, "machineNotesListView").CellEditActivation);

                // The first one shown again, as after picking it under Tools > Clearances.
                db.BookMarkClearance(first);
                // Shows the older clearance, which is now locked: the delete and reset buttons
                // turn off and note cells can no longer be edited.
                Ui.Call(form, "LoadBookmarkedClearance");

                Assert.True(db.IsClearanceLocked());
                Assert.Equal(new[] { "1: M1", "2: M2" }, Rows(form));
                Assert.False(Ui.Field<ToolStripButton>(form, "deleteClearanceButton").Enabled);
                Assert.False(Ui.Field<ToolStripButton>(form, "resetMachineButton").Enabled);
                Assert.Equal(ObjectListView.CellEditActivateMode.None, Ui.Field<ObjectListView>(form, "machineNotesListView").CellEditActivation);
            });
        }

    }
}
