/*
 * Drives the real main window through its private handlers and fields, reached with Ui.Call and
 * Ui.Field. A DialogAnswerer answers every modal dialog and records each one as "type: title" in
 * Seen. StartWithClearance gives each test a fresh start, a template of the requested machine
 * numbers and a new clearance made by the window's own button. Select waits until the database's
 * current machine matches the list's selection. Count then hands a batch to the same handler that
 * counted totals reach. Forms are disposed in finally blocks, so a failing assert leaves no window
 * open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Abacus.Common;
using BrightIdeasSoftware;
using DataEngine;
using SBProtocol;
using Xunit;
using static SBProtocol.Result_Data;

namespace AbacusApp.Tests
{
    /// <summary>
    /// The machine view of the main window: selecting, editing, resetting, barcodes, search and
    /// sort, and the Help menu and live log.
    /// </summary>
    [Collection("StartupFolder")]
    public class MachineViewTests
    {
        /// <summary>
        /// Starts the window and makes a clearance of the given machine numbers through its own
        /// new-clearance button, with barcodes switched on.
        /// </summary>
        internal static MainForm2 StartWithClearance(DialogAnswerer answerer, params int[] numbers)
        {
            // FreshStart clears what an earlier test left behind. The settings are changed in the
            // window's own object before the new clearance is made, so the clearance uses them.
            Ui.FreshStart();
            MainForm2 form = Ui.StartWindow(answerer);
            TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
            settings.UseBarcode = true;
            // The machines get empty names; only their numbers matter to these tests.
            settings.ClearenceTemplate = numbers.Select(n => new SettItem { MachineNo = n, MachineName = string.Empty }).ToList();
            NewClearance(form, answerer);
            return form;
        }

        internal static void NewClearance(MainForm2 form, DialogAnswerer answerer)
        {
            // The operator box is filled before the new-clearance button is clicked.
            Ui.Field<TextBox>(form, "operatorTextBox").Text = "Op";
            // The button asks for confirmation, and answering Yes lets it create the clearance.
            answerer.Answer = f => DialogResult.Yes;
            Ui.Call(form, "NewClearanceButton_Click", null, EventArgs.Empty);
        }

        internal static ObjectListView List(MainForm2 form, string name)
        {
            return Ui.Field<ObjectListView>(form, name);
        }

        internal static PokerMachineOLVContainer Select(MainForm2 form, int index)
        {
            ObjectListView list = List(form, "machinesListView");
            list.SelectedIndex = index;
            // Selection is handled through events. The wait lasts until the database's current
            // machine is the selected row's PrimeObject; reading earlier could give the previous
            // machine.
            Ui.WaitFor(() => list.SelectedObject != null && Ui.Db(form).CurrentPockerMachine == ((PokerMachineOLVContainer)list.SelectedObject).PrimeObject);
            return (PokerMachineOLVContainer)list.SelectedObject;
        }

        /// <summary>
        /// Hands a batch to the window's own entry for counted batches: pairs of denomination and
        /// count, then the barcodes.
        /// </summary>
        internal static void Count(MainForm2 form, int[] notes, params string[] barcodes)
        {
            ToTalContainer totals = new ToTalContainer { Notes = new List<DenominationContainer>(), BarCodes = barcodes.ToList() };
            // notes holds (denomination, count) pairs, so its length must be even. For example, {
            // 50, 3, 20, 1 } means three 50s and one 20.
            for (int i = 0; i < notes.Length; i += 2)
            {
                totals.Notes.Add(new DenominationContainer { Denomination = notes[i], NotesCount = notes[i + 1] });
            }
            // OnTotalsReceived applies the batch to the machine that is current in the database.
            Ui.Call(form, "OnTotalsReceived", totals);
        }

        internal static string Money(int amount)
        {
            // Formats with the window's money format string, so the expected text matches the text
            // boxes whatever that format is.
            return amount.ToString(StringLookup.db(-1592509506));
        }

        [Fact]
        public void SelectingAMachineShowsItsBreakdownBarcodesSumTotalsAndCountedLabel()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 101, 102, 103);
                try
                {
                    Select(form, 0);
                    // Machine 101 gets 3×50 + 1×20 = 170 and one ticket. Machine 102 then gets
                    // 2×10 = 20, so the clearance total is 190.
                    Count(form, new[] { 50, 3, 20, 1 }, "1111222233334444");
                    Select(form, 1);
                    Count(form, new[] { 10, 2 });
                    // Selecting machine 103 and then 101 again means the asserts read the rows
                    // shown after a fresh selection.
                    Select(form, 2);
                    Select(form, 0);

                    List<BreakDownCont> notes = List(form, "machineNotesListView").Objects.Cast<BreakDownCont>().ToList();
                    Assert.Equal(3, notes.Single(n => n.Denomination == 50).Count);
                    Assert.Equal(1, notes.Single(n => n.Denomination == 20).Count);
                    Assert.Equal(new[] { "1111222233334444" }, List(form, "barcodesListView").Objects.Cast<DataEngine.BarcodeContainer>().Select(b => b.BarCode));
                    Assert.Equal(Money(170), Ui.Field<TextBox>(form, "machineSumTextBox").Text);
                    Assert.Equal(Money(190), Ui.Field<TextBox>(form, "totalSumTextBox").Text);
                    Assert.Equal("1", Ui.Field<TextBox>(form, "totalTicketsTextBox").Text);
                    // The total notes list sums across machines, and 10s come only from machine
                    // 102.
                    Assert.Equal(2, List(form, "totalNotesListView").Objects.Cast<BreakDownCont>().Single(n => n.Denomination == 10).Count);
                    // The counted label puts string-table texts around 2 and 3: two of the three
                    // machines have been counted.
                    Assert.Equal(StringLookup.db(-1592515799) + "2" + StringLookup.db(-1592515783) + "3", Ui.Field<Label>(form, "countedLabel").Text);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void EditingANoteCountStoresItAndUpdatesTheRowAndTotals()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 101, 102);
                try
                {
                    Select(form, 1);
                    // Machine 102 holds a 10, so the clearance total differs from machine 101's
                    // sum.
                    Count(form, new[] { 10, 1 });
                    PokerMachineOLVContainer machine = Select(form, 0);
                    Count(form, new[] { 50, 2, 20, 1 });
                    ObjectListView notes = List(form, "machineNotesListView");
                    // Editing is enabled on an unlocked clearance; the locked-clearance test
                    // checks that it becomes None.
                    Assert.Equal(ObjectListView.CellEditActivateMode.SingleClick, notes.CellEditActivation);

                    // The count column's aspect is a hidden name, so the list opens no editor of its
                    // own: the edit is handed to the window's handler as the list would hand it.
                    BreakDownCont fifty = notes.Objects.Cast<BreakDownCont>().Single(n => n.Denomination == 50);
                    // Escape hands the typed value on with Cancel set: nothing is stored.
                    Ui.Call(form, "MachineNotesListView_CellEditFinishing", notes, new CellEditEventArgs(fifty, Ui.Field<OLVColumn>(form, "countColumn"), 2) { NewValue = 9, Cancel = true });
                    Assert.Equal(2, Ui.Db(form).GetCurrentMachineNotes().Where(n => n.Denomination == 50).Sum(n => n.Count));
                    CellEditEventArgs edit = new CellEditEventArgs(fifty, Ui.Field<OLVColumn>(form, "countColumn"), 2) { NewValue = 5 };
                    // The committed edit stores five 50s. That gives the machine 5×50 + 1×20 = 270
                    // and the clearance 270 + 10 = 280.
                    Ui.Call(form, "MachineNotesListView_CellEditFinishing", notes, edit);

                    List<NoteContainer> stored = Ui.Db(form).GetCurrentMachineNotes();
                    Assert.Equal(5, stored.Where(n => n.Denomination == 50).Sum(n => n.Count));
                    Assert.Equal(1, stored.Where(n => n.Denomination == 20).Sum(n => n.Count));
                    Assert.Equal(270, machine.Sum);
                    // The row in the list updates as well as the database.
                    Assert.Equal(5, notes.Objects.Cast<BreakDownCont>().Single(n => n.Denomination == 50).Count);
                    Assert.Equal(Money(270), Ui.Field<TextBox>(form, "machineSumTextBox").Text);
                    Assert.Equal(Money(280), Ui.Field<TextBox>(form, "totalSumTextBox").Text);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void ResetMachineClearsNotesAndBarcodesOnlyAfterAYes()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 101);
                try
                {
                    PokerMachineOLVContainer machine = Select(form, 0);
                    Count(form, new[] { 50, 2 }, "1111222233334444");
                    // Earlier dialogs are cleared, so the count below covers only the reset
                    // prompts.
                    answerer.Seen.Clear();

                    answerer.Answer = f => DialogResult.No;
                    // Answering No leaves the 2×50 = 100 in place.
                    Ui.Call(form, "ResetMachineButton_Click", null, EventArgs.Empty);
                    Assert.Equal(100, machine.Sum);

                    answerer.Answer = f => DialogResult.Yes;
                    Ui.Call(form, "ResetMachineButton_Click", null, EventArgs.Empty);
                    // Each click showed the same string-table confirmation, one per click, so
                    // there are two.
                    Assert.Equal(2, answerer.Seen.Count(s => s == "MessageBoxForm: " + StringLookup.db(-1592508637)));
                    Assert.Equal(0, machine.Sum);
                    Assert.Empty(machine.BarCodes);
                    // Reset clears both the machine object and the stored rows. The notes are
                    // checked by their summed count, which must be zero.
                    Assert.Empty(Ui.Db(form).GetBarcodes());
                    Assert.Equal(0, Ui.Db(form).GetCurrentMachineNotes().Sum(n => n.Count));
                    Assert.Equal(0, List(form, "barcodesListView").GetItemCount());
                    Assert.Equal(Money(0), Ui.Field<TextBox>(form, "totalSumTextBox").Text);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void BarcodesAreAddedByHandDeletedAndTheirImageOpened()
        {
            const string code = "1234567890123456";
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 101);
                try
                {
                    PokerMachineOLVContainer machine = Select(form, 0);
                    Image shown = null;
                    // One answer function handles every dialog. The card-number dialog is filled
                    // and confirmed through its OK button, and the image viewer's picture is
                    // captured.
                    answerer.Answer = f =>
                    {
                        if (f is CardNumberDialog)
                        {
                            Ui.Field<TextBox>(f, "numberTextBox").Text = code;
                            Ui.Field<Button>(f, "okButton").PerformClick();
                            // Returns the result the OK button set, as ShowDialog would.
                            return f.DialogResult;
                        }
                        if (f is MainForm)
                        {
                            shown = f.Controls.OfType<PictureBox>().Single().Image;
                        }
                        return DialogResult.OK;
                    };
                    Ui.Call(form, "AddBarcodeMenuItem_Click", null, EventArgs.Empty);
                    ObjectListView barcodes = List(form, "barcodesListView");
                    Assert.Equal(new[] { code }, Ui.Db(form).GetBarcodes().Select(b => b.BarCode));
                    Assert.Equal(1, machine.TicketsCnt);
                    // The column header shows the ticket count after a string-table prefix.
                    Assert.Equal(StringLookup.db(-1592510042) + "1", Ui.Field<OLVColumn>(form, "barcodeColumn").Text);

                    // No image yet: the not-found message; then the image the counter would have
                    // saved opens in the viewer.
                    barcodes.SelectedIndex = 0;
                    answerer.Seen.Clear();
                    MouseEventArgs doubleClick = new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0);
                    // A click count of 2 makes the event a double-click, as the handler would
                    // receive it from the list.
                    Ui.Call(form, "BarcodesListView_MouseDoubleClick", barcodes, doubleClick);
                    Assert.Equal(new[] { "MessageBoxForm: " + StringLookup.db(-1592510105) }, answerer.Seen);
                    // The machine factory gives the path where the counter saves a barcode's
                    // image. A 4×4 bitmap written there is what the viewer must then show.
                    string image = Ui.Field<MachineFactory>(form, "machineFactory").GenerateFileName(code, true);
                    using (Bitmap bitmap = new Bitmap(4, 4))
                    {
                        bitmap.Save(image, ImageFormat.Bmp);
                    }
                    Ui.Call(form, "BarcodesListView_MouseDoubleClick", barcodes, doubleClick);
                    // The viewer is titled with the image's file name.
                    Assert.Equal("MainForm: " + Path.GetFileName(image), answerer.Seen.Last());
                    Assert.Equal(4, shown.Width);

                    // The selected barcode is removed from the database, from the list and from
                    // the machine's ticket count.
                    Ui.Call(form, "DeleteBarcodeMenuItem_Click", null, EventArgs.Empty);
                    Assert.Empty(Ui.Db(form).GetBarcodes());
                    Assert.Equal(0, barcodes.GetItemCount());
                    Assert.Equal(0, machine.TicketsCnt);
                }
                finally
                {
                    form.Dispose();
                    // The image folder is removed from the startup folder even when an assert
                    // fails.
                    StartupFiles.Delete(DataEngine.Constants.ImageDir);
                }
            }
        }

        [Fact]
        public void SearchSelectsTheMachineAndSortAndRestoreOrderReorderTheList()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 101, 102, 103, 104);
                try
                {
                    ObjectListView list = List(form, "machinesListView");
                    // Reads the row order as machine IDs, to compare before and after sorting.
                    Func<int[]> order = () => list.Items.Cast<OLVListItem>().Select(i => ((PokerMachineOLVContainer)i.RowObject).ID).ToArray();
                    Select(form, 2);
                    Count(form, new[] { 50, 1 });

                    // A click on the first column's header sorts the counted machines first.
                    list.Sort((OLVColumn)list.Columns[0], SortOrder.Ascending);
                    // Only 103 has been counted, so it sorts first. A sorted list enables the
                    // restore-order button.
                    Assert.Equal(103, order()[0]);
                    Assert.True(Ui.Field<ToolStripButton>(form, "restoreOrderButton").Enabled);

                    TextBox search = Ui.Field<TextBox>(form, "searchTextBox");
                    // Typing a number selects that machine. The wait lasts until the database
                    // follows the selection.
                    search.Text = "102";
                    Ui.WaitFor(() => Ui.Db(form).CurrentPockerMachine.PockerMachineNumber == 102);
                    OLVListItem found = (OLVListItem)list.SelectedItems[0];
                    Assert.Equal(102, ((PokerMachineOLVContainer)found.RowObject).ID);
                    // The found row has been scrolled into view.
                    Assert.True(list.ClientRectangle.IntersectsWith(found.Bounds));
                    search.Text = "999";
                    // A number that no machine has leaves nothing selected.
                    Assert.Null(list.SelectedObject);

                    // Restoring returns the template order, 101 to 104, and disables the button
                    // again.
                    Ui.Call(form, "RestoreOrderButton_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { 101, 102, 103, 104 }, order());
                    Assert.False(Ui.Field<ToolStripButton>(form, "restoreOrderButton").Enabled);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void RegistrationLinksALicenceFileIntoTheAuthFolderAndAnInvalidOneLeavesTheTrial()
        {
            // A text file with no licence content, picked to check how an invalid licence is
            // handled.
            string licence = Path.Combine(Path.GetTempPath(), "i7-not-a-licence.txt");
            File.WriteAllText(licence, "not a licence");
            Ui.FreshStart();
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    string id = null, before = null, linkBox = null, after = null;
                    answerer.Seen.Clear();
                    // Only the registration dialog is driven; any other dialog is accepted with
                    // OK.
                    answerer.Answer = f =>
                    {
                        if (!(f is AbacusRegistrationForm))
                        {
                            return DialogResult.OK;
                        }
                        // The dialogs the registration dialog opens are answered by a second
                        // answerer: a timer does not tick again while its own tick runs.
                        using (var inner = new DialogAnswerer(f) { Answer = g => g.GetType().Name == "DialogForm" ? PickFile(g, licence) : DialogResult.OK })
                        {
                            id = Ui.Field<TextBox>(f, "textBoxId").Text;
                            before = Ui.Field<ToolStripStatusLabel>(f, "StatusMode").Text;
                            // Find opens the file dialog, which PickFile answers, and puts the
                            // chosen path in the link box. Link then copies the file into the auth
                            // folder.
                            Ui.Call(f, "btnFind_Click", null, EventArgs.Empty);
                            linkBox = Ui.Field<TextBox>(f, "textBoxLink").Text;
                            Ui.Call(f, "btnLink_Click", null, EventArgs.Empty);
                            after = Ui.Field<ToolStripStatusLabel>(f, "StatusMode").Text;
                        }
                        // Cancel closes the registration dialog once its steps are done.
                        return DialogResult.Cancel;
                    };
                    Ui.Call(form, "RegistrationMenuItem_Click", null, EventArgs.Empty);

                    // The id box shows the encrypted hardware id, and that id is not zero.
                    Assert.Equal(AbacusRegistrationForm.GetEncrID.ToString(), id);
                    Assert.NotEqual("0", id);
                    Assert.Equal("Trial License", before);
                    Assert.Equal(licence, linkBox);
                    // Linking copies the file into auth under its own name, as the folder's only
                    // file.
                    Assert.Equal(new[] { StartupFiles.Path("auth", Path.GetFileName(licence)) }, Directory.GetFiles(StartupFiles.Path("auth")));
                    // The copied text holds no licence, so LoadXml finds none and the status stays
                    // on the trial.
                    Assert.Null(AbacusRegistrationForm.LoadXml());
                    Assert.Equal("Trial License", after);
                    Assert.Equal("MessageBoxForm: " + StringLookup.db(-1592508637), answerer.Seen.Last());
                    // Without a licence the window holds no auth container and hides the Tools
                    // menu, while its tool strip stays enabled.
                    Assert.Null(Ui.Field<AuthCont>(form, "authCont"));
                    Assert.False(Ui.Field<ToolStripMenuItem>(form, "toolsMenuItem").Visible);
                    Assert.True(Ui.Field<ToolStrip>(form, "toolStrip").Enabled);
                }
                finally
                {
                    form.Dispose();
                    File.Delete(licence);
                    File.Delete(StartupFiles.Path("auth", Path.GetFileName(licence)));
                }
            }
        }

        [Fact]
        public void AboutShowsTheProgramVersion()
        {
            Ui.FreshStart();
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    string text = null;
                    answerer.Answer = f =>
                    {
                        // Collects the text of every label in the About dialog.
                        text = string.Join(" ", f.Controls.OfType<Label>().Select(l => l.Text));
                        return DialogResult.OK;
                    };
                    Ui.Field<ToolStripMenuItem>(form, "aboutMenuItem").PerformClick();
                    Assert.Equal("AboutForm: About", answerer.Seen.Last());
                    // The version shown is the main assembly's version.
                    Assert.Contains(typeof(MainForm2).Assembly.GetName().Version.ToString(), text);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void F12ShowsTheLiveLogFedByTheWindowAndAKeyOnTheListBlinks()
        {
            Ui.FreshStart();
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    Control log = Ui.Field<Control>(form, "realTimeLog");
                    ListBox lines = log.Controls.OfType<ListBox>().Single();
                    int blinks = 0;
                    // Counts the blink timer's ticks, to see that a key press on the list starts
                    // it.
                    Ui.Field<Timer>(form, "blinkTimer").Tick += (s, e) => blinks++;
                    ObjectListView list = List(form, "machinesListView");
                    form.Activate();
                    list.Focus();
                    // xdotool sends keys to the window, and the window passes them to the focused
                    // control, so the list must have focus first.
                    Ui.WaitFor(() => form.IsListFocused());
                    Assert.False(log.Visible);

                    Key(form, "F12");
                    Ui.WaitFor(() => log.Visible);
                    Assert.True(Ui.Field<Control>(form, "logSplitter").Visible);
                    // AddMessage feeds the visible live log, and its line ends with the message
                    // class and the text.
                    form.AddMessage(MessClass.Warning, "probe line");
                    Ui.WaitFor(() => lines.Items.Cast<string>().Any(l => l.EndsWith("Warning: probe line")));

                    // An ordinary key pressed on the list starts the blink timer.
                    Key(form, "a");
                    Ui.WaitFor(() => blinks > 0);
                    // F12 toggles, so a second press hides the log again.
                    Key(form, "F12");
                    Ui.WaitFor(() => !log.Visible);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void ALockedClearanceRefusesNoteEditsResetAndBarcodeChanges()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 101);
                try
                {
                    Select(form, 0);
                    Count(form, new[] { 50, 2 }, "1111222233334444");
                    // The first clearance is kept so it can be reopened after the new one replaces
                    // it.
                    Clearance first = Ui.Db(form).CurrentClearance;
                    // A new clearance is the unlocked one; the first, reopened as Tools > Clearances
                    // does, is locked.
                    NewClearance(form, answerer);
                    // Bookmarking the first clearance and loading the bookmark reopens it locked,
                    // as the window does.
                    Ui.Db(form).BookMarkClearance(first);
                    Ui.Call(form, "LoadBookmarkedClearance");
                    PokerMachineOLVContainer machine = Select(form, 0);
                    Assert.Equal(100, machine.Sum);
                    // On a locked clearance, cell editing is off and the reset button is disabled.
                    Assert.Equal(ObjectListView.CellEditActivateMode.None, List(form, "machineNotesListView").CellEditActivation);
                    Assert.False(Ui.Field<ToolStripButton>(form, "resetMachineButton").Enabled);

                    answerer.Seen.Clear();
                    answerer.Answer = f => DialogResult.Yes;
                    // The handlers are called even though their controls are disabled. The asserts
                    // below show they change nothing and open no dialog.
                    Ui.Call(form, "ResetMachineButton_Click", null, EventArgs.Empty);
                    List(form, "barcodesListView").SelectedIndex = 0;
                    Ui.Field<ToolStripMenuItem>(form, "deleteBarcodeMenuItem").PerformClick();
                    Ui.Field<ToolStripMenuItem>(form, "addBarcodeMenuItem").PerformClick();
                    Assert.Empty(answerer.Seen);
                    Assert.Equal(new[] { "1111222233334444" }, Ui.Db(form).GetBarcodes().Select(b => b.BarCode));
                    Assert.Equal(100, machine.Sum);
                    Assert.Equal(100, Ui.Db(form).GetCurrentMachineNotes().Sum(n => n.Count * n.Denomination));
                    // The refusal appears as a string-table text in the message label instead of a
                    // dialog.
                    Assert.Equal(StringLookup.db(-1592508505), Ui.Field<Label>(form, "messageLabel").Text);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void TheExpectedAndDifferenceCellsAreColouredByTheirRules()
        {
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = StartWithClearance(answerer, 1, 2, 3, 4, 5, 6);
                try
                {
                    TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
                    settings.UseVariants = true;
                    settings.UseExpectedTicket = true;
                    // Expected cash and tickets per machine, as the expected-values file gives them;
                    // machine 1 has none.
                    int[][] expected = { null, new[] { 200000, 200000 }, new[] { 100, 1 }, new[] { 100, 1 }, new[] { 100, 2 }, new[] { 100, 0 } };
                    List<OnePokerMachineContainer> machines = Ui.Db(form).CurrentClearance.MachineConts;
                    // Index 0 is skipped, so machine 1 keeps no expected values.
                    for (int i = 1; i < 6; i++)
                    {
                        machines[i].Expected = expected[i][0];
                        machines[i].ExpectedTickets = expected[i][1];
                    }
                    // Column visibility is refreshed after the expected columns are switched on.
                    Ui.Call(form, "UpdateColumnVisibility");
                    // Cash per machine: 50, none, none, 100 against 100, 20 against 100, and 150
                    // against 100.
                    int[][] counts = { new[] { 50, 1 }, null, null, new[] { 50, 2 }, new[] { 20, 1 }, new[] { 50, 3 } };
                    for (int i = 0; i < 6; i++)
                    {
                        if (counts[i] != null)
                        {
                            Select(form, i);
                            // Machines from index 3 on get one barcode each, giving 1 ticket
                            // against expected 1, 2 and 0.
                            Count(form, counts[i], i < 3 ? new string[0] : new[] { "100000000000000" + i });
                        }
                    }

                    ObjectListView list = List(form, "machinesListView");
                    // Finds a cell by the column whose aspect name matches a string-table text, so
                    // the test does not depend on column order.
                    Func<int, int, OLVListSubItem> cell = (row, aspect) =>
                        (OLVListSubItem)list.GetItem(row).SubItems[list.Columns.Cast<OLVColumn>().ToList().FindIndex(c => c.AspectName == StringLookup.db(aspect))];
                    // Puts back colour, fore colour and text into one string, so a cell's whole
                    // look is compared at once.
                    Func<int, int, string> colours = (row, aspect) => cell(row, aspect).BackColor.ToArgb() + "/" + cell(row, aspect).ForeColor.ToArgb() + ":" + cell(row, aspect).Text;
                    // The pink case keeps the row's usual fore colour; red and green cells use
                    // white text.
                    string pink = Color.FromArgb(255, 234, 245).ToArgb() + "/" + list.GetItem(0).SubItems[0].ForeColor.ToArgb() + ":";
                    string red = Color.Red.ToArgb() + "/" + Color.White.ToArgb() + ":";
                    string green = Color.Green.ToArgb() + "/" + Color.White.ToArgb() + ":";
                    // An expected value over 100000 shows red with a fixed marker text.
                    string marker = red + StringLookup.db(-1592512050);

                    // The expected cell of the machine with no value shows a fixed text on
                    // lavender.
                    Assert.Equal(StringLookup.db(-1592512004), cell(0, -1592509638).Text);
                    Assert.Equal(Color.Lavender.ToArgb(), cell(0, -1592509638).BackColor.ToArgb());
                    // Cash difference: no expected value, over 100000, not counted, balanced, short, over.
                    Assert.Equal(new[] { pink, marker, pink, pink, red, green }, Enumerable.Range(0, 6).Select(r => colours(r, -1592509683)));
                    // Ticket difference: the same rules, coloured once a machine has a barcode.
                    Assert.Equal(new[] { pink, marker, pink, pink, red, green }, Enumerable.Range(0, 6).Select(r => colours(r, -1592512036)));
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void TheCardNumberDialogAcceptsSixteenDigitsOnly()
        {
            using (var answerer = new DialogAnswerer())
            using (var dialog = new CardNumberDialog())
            {
                dialog.Show();
                TextBox box = Ui.Field<TextBox>(dialog, "numberTextBox");
                // Fifteen digits, seventeen digits and a letter all fail. Sixteen digits pass,
                // with surrounding spaces allowed.
                var cases = new[] { ("123456789012345", false), ("1234567890123456", true), ("12345678901234567", false), ("123456789012345x", false), (" 1234567890123456 ", true) };
                foreach (var c in cases)
                {
                    box.Text = c.Item1;
                    Assert.Equal(c.Item2, Ui.Field<bool>(dialog, "isValid"));
                }
                box.Text = "123";
                // OK with an invalid number shows a message and leaves the dialog's result as
                // Cancel.
                Ui.Field<Button>(dialog, "okButton").PerformClick();
                Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
                Assert.Equal(new[] { "MessageBoxForm: " + StringLookup.db(-1592510105) }, answerer.Seen);
            }
        }

        /// <summary>
        /// Presses a key in the window through X, as the keyboard would.
        /// </summary>
        private static void Key(Form form, string key)
        {
            // The window handle is passed so the key reaches this form. The wait lasts until
            // xdotool has exited.
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", "key --window " + form.Handle + " " + key) { UseShellExecute = false }))
            {
                Ui.WaitFor(() => xdotool.HasExited);
            }
        }

        /// <summary>
        /// Answers the file dialog as a user would: opens the file's folder, then types the path and
        /// presses Open. (Mono's dialog refuses any file while the folder it shows does not exist,
        /// such as its remembered Desktop on a machine without one.)
        /// </summary>
        internal static DialogResult PickFile(Form dialog, string path)
        {
            List<Control> controls = new List<Control>();
            Action<Control> walk = null;
            // The recursive walk collects every nested control of the dialog.
            walk = c =>
            {
                foreach (Control child in c.Controls)
                {
                    controls.Add(child);
                    walk(child);
                }
            };
            walk(dialog);
            // The exact-type check takes the plain editable ComboBox and skips any derived combo
            // boxes in the dialog.
            ComboBox name = controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            Button open = controls.OfType<Button>().First(b => b.Text == "Open");
            // The folder is typed and opened first so the dialog shows it. Then the full path is
            // typed and opened.
            foreach (string typed in new[] { Path.GetDirectoryName(path), path })
            {
                name.Text = typed;
                open.PerformClick();
            }
            return DialogResult.OK;
        }
    }
}
