/*
 * UI tests of the settings dialog, driven by DialogAnswerer callbacks that answer each modal
 * dialog the code opens. The callbacks read and set controls by their field names through Ui.Field
 * and press buttons. Some tests start the whole window with Ui.FreshStart and Ui.StartWindow and
 * open the dialog through its menu handler. Others build a TesterSettingsForm directly over a
 * TesterSettings object and check what OK writes back to it. Tests that need ShowDialog drive it
 * from a WinForms Timer, whose ticks run inside the dialog's modal message loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrightIdeasSoftware;
using DataEngine;
using DataEngine.SRC.Containers.Settings;
using SBProtocol;
using Xunit;

namespace AbacusApp.Tests
{
    /// <summary>
    /// Tools > Settings: the TesterSettingsForm dialog, its machine template list and what OK does
    /// in the window.
    /// </summary>
    [Collection("StartupFolder")]
    public class SettingsFormTests
    {
        private static void Focus(Control control)
        {
            // Focuses first and waits up to 5000 ms until the control reports Focused, so the
            // change that follows happens with the control focused, as a user's would.
            control.Focus();
            Ui.WaitFor(() => control.Focused, 5000);
        }

        /// <summary>
        /// Answers the dialogs the settings form opens: the file picked for Browse, no network
        /// drive (this machine has none), and two print lines.
        /// </summary>
        private static DialogResult AnswerSettingsDialogs(Form f, string file)
        {
            // This dialog is matched by its type name, not with is. It is answered by picking the
            // given file.
            if (f.GetType().Name == "DialogForm")
            {
                return MachineViewTests.PickFile(f, file);
            }
            if (f is DriveSelectionForm)
            {
                // Cancel on the drive dialog leaves no network drive chosen, which the callers
                // check through NetworkMappedDrive being null.
                return DialogResult.Cancel;
            }
            if (f is LinesEditorForm)
            {
                // Fills the editor's single text box with two lines and presses its OK. The
                // callers later find these two lines in PrintingSettings.
                f.Controls.OfType<TextBox>().Single().Lines = new[] { "first line", "second line" };
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
            return DialogResult.OK;
        }

        [Fact]
        public void SettingsOkSavesEveryControlToTheDatabaseAndTheWindowAppliesThem()
        {
            // The format file sits in the temp folder, outside the program's folder, so saving has
            // to copy it into the startup folder.
            string format = Path.Combine(Path.GetTempPath(), "i7-format.format_file");
            File.WriteAllText(format, "format");
            Ui.FreshStart();
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
                    // The type a sorting counter's licence sets (ApplyRegistration); it has a
                    // ticket stacker.
                    settings._Machine = Machine.LCMS;
                    ListBox log = Ui.Field<Control>(form, "realTimeLog").Controls.OfType<ListBox>().Single();
                    // Counts the log lines that end with one looked-up message. OK should add
                    // exactly one, when the window's new device link is refused.
                    Func<int> refusals = () => log.Items.Cast<string>().Count(l => l.EndsWith(StringLookup.db(-1592508679)));
                    int refusalsBefore = refusals();
                    string port = null, software = null;
                    bool imagesEnabled = true;
                    List<string> opened = null;
                    // Runs when the settings dialog opens. Any other dialog is just answered OK.
                    answerer.Answer = f =>
                    {
                        if (!(f is TesterSettingsForm))
                        {
                            return DialogResult.OK;
                        }
                        // A second answerer for the dialogs it opens: a timer does not tick again
                        // while its own tick runs.
                        using (var inner = new DialogAnswerer(f) { Answer = g => AnswerSettingsDialogs(g, format) })
                        {
                            // Remembers the chosen port and software model so they can be compared
                            // with what the database holds after OK.
                            ComboBox ports = Ui.Field<ComboBox>(f, "cbmachineSel");
                            ports.SelectedIndex = 2;
                            port = (string)ports.SelectedItem;
                            CheckBox barcode = Ui.Field<CheckBox>(f, "checkBoxBar");
                            Focus(barcode);
                            barcode.Checked = true;
                            // Raised through OnClick, as a user's click would be, rather than by
                            // setting Checked. The stored settings are expected to have variants
                            // and expected tickets on.
                            Ui.Call(Ui.Field<CheckBox>(f, "checkBoxVariant"), "OnClick", EventArgs.Empty);
                            Ui.Call(Ui.Field<CheckBox>(f, "checkBoxexpectedticket"), "OnClick", EventArgs.Empty);
                            Ui.Field<CheckBox>(f, "checkBoxscroll").Checked = true;
                            Ui.Field<CheckBox>(f, "checkBoxDelClear").Checked = true;
                            ComboBox models = Ui.Field<ComboBox>(f, "cmbPokerMachSel");
                            models.SelectedIndex = 1;
                            software = (string)models.SelectedItem;
                            // Index 2 of the stacker list is stored as TicketStackerNumber 2.
                            ComboBox stacker = Ui.Field<ComboBox>(f, "cmbTSNo");
                            Focus(stacker);
                            stacker.SelectedIndex = 2;
                            // The Browse button opens the file dialog, which AnswerSettingsDialogs
                            // answers with the temp format file.
                            Ui.Field<Button>(f, "button1").PerformClick();
                            CheckBox drive = Ui.Field<CheckBox>(f, "chkUseMngDrive");
                            Focus(drive);
                            drive.Checked = true;
                            Ui.Field<Button>(f, "btnfontsel").PerformClick();
                            // Read before OK, while the dialog is open. Under a trial licence the
                            // image box is disabled.
                            imagesEnabled = Ui.Field<CheckBox>(f, "checkBoxImage").Enabled;
                            Ui.Field<Button>(f, "btnSaveSettings").PerformClick();
                            // Keeps the titles of the dialogs the settings form opened before the
                            // inner answerer is disposed.
                            opened = inner.Seen.ToList();
                        }
                        return DialogResult.OK;
                    };
                    // Opens the dialog through the menu handler. The answer above runs while it is
                    // shown, so everything below runs after OK.
                    Ui.Call(form, "SettingsMenuItem_Click", null, EventArgs.Empty);

                    // A new DbManager on the window's database path, so the values checked come
                    // from the database and not from the window's own settings object.
                    TesterSettings stored = new DbManager(new TestLog()) { DbName = Ui.Field<string>(form, "databasePath") }.GetSettings();
                    Assert.Equal(port, stored.Port);
                    Assert.True(stored.UseBarcode && stored.UseVariants && stored.UseExpectedTicket && stored.Autoscroll && stored.DisplayDeleteClearanceButton);
                    Assert.Equal(software, stored.PokerMachineSoftware);
                    Assert.Equal(2, stored.TicketStackerNumber);
                    // The name the format is loaded by (FormatFileReader.ReadLocal) finds the copy.
                    Assert.Equal("i7-format", stored.ExpectedFormatFile);
                    Assert.True(File.Exists(StartupFiles.Path(stored.ExpectedFormatFile + ".format_file")));
                    Assert.Equal(Machine.LCMS, stored._Machine);
                    // A trial licence does not allow saving ticket images.
                    Assert.False(imagesEnabled);
                    Assert.False(stored.TicketSaveImages);
                    Assert.Contains("DriveSelectionForm: " + StringLookup.db(-1592518291), opened);
                    Assert.Null(DataEngine.SRC.DeviceFactory.AbacusAppGeneralSettings.Instance().NetworkMappedDrive);
                    Assert.Equal(new[] { "first line", "second line" }, PrintingSettings.Restore().lines);

                    // The window applies them and asks for a new device link, which a trial refuses.
                    Assert.Equal(StringLookup.db(-1592510454), Ui.Field<ToolStripStatusLabel>(form, "machineTypeLabel").Text);
                    Assert.True(Ui.Field<Control>(form, "barcodesListView").Visible);
                    Assert.Contains(Ui.Field<OLVColumn>(form, "expectedColumn"), MachineViewTests.List(form, "machinesListView").Columns.Cast<OLVColumn>());
                    // The new settings made the window ask for a device link, and the trial
                    // refused it once.
                    Assert.Equal(refusalsBefore + 1, refusals());
                }
                finally
                {
                    form.Dispose();
                    File.Delete(format);
                    StartupFiles.Delete("i7-format.format_file");
                    // Removes the print lines file the LinesEditorForm answer caused to be
                    // written.
                    File.Delete(PrintingSettings.PrintingSettingsFile);
                }
            }
        }

        [Fact]
        public void TheTemplateListAddsRangesAndRowsInsertsDeletesEditsAndReorders()
        {
            TesterSettings settings = new TesterSettings { ClearenceTemplate = new List<SettItem>() };
            using (var answerer = new DialogAnswerer())
            using (var dialog = new TesterSettingsForm(settings, new TestLog(), null, null))
            {
                dialog.Show();
                ComboBox types = Ui.Field<ComboBox>(dialog, "cmbMachines");
                // Waits until the dialog has filled the machine type list after Show.
                Ui.WaitFor(() => types.Items.Count > 0);
                Assert.Equal(new[] { Machine.SB, Machine.ML2V, Machine.LCMS, Machine.GRG }, types.Items.Cast<Machine>().ToArray());
                types.SelectedItem = Machine.ML2V;

                ObjectListView rows = Ui.Field<ObjectListView>(dialog, "olvmno");
                Func<int[]> numbers = () => rows.Items.Cast<OLVListItem>().Select(i => ((SettItem)i.RowObject).MachineNo).ToArray();
                Func<string, Button> button = text => dialog.Controls.OfType<Button>().Single(b => b.Text == text);
                answerer.Answer = f =>
                {
                    // The range dialog is answered with 1 to 4. Any other dialog, such as a delete
                    // confirmation, is answered Yes.
                    if (f is SettingsDialog)
                    {
                        Ui.Field<NumericUpDown>(f, "_first").Value = 1;
                        Ui.Field<NumericUpDown>(f, "_second").Value = 4;
                        return DialogResult.OK;
                    }
                    return DialogResult.Yes;
                };
                button("Add Range...").PerformClick();
                // Add Range appends one row per number from 1 to 4 inclusive.
                Assert.Equal(new[] { 1, 2, 3, 4 }, numbers());
                button("Add").PerformClick();
                Edit(rows, 4, "9");
                rows.SelectedIndex = 1;
                // With row 1 selected, Insert puts the new row at index 1, ahead of 2. The numbers
                // become 1, 7, 2, 3, 4, 9.
                button("Insert").PerformClick();
                Edit(rows, 1, "7");
                Assert.Equal(new[] { 1, 7, 2, 3, 4, 9 }, numbers());
                rows.SelectedIndex = 3;
                // Row 3 holds the 3, so deleting it leaves 1, 7, 2, 4, 9.
                button("Delete").PerformClick();
                Assert.Equal(new[] { 1, 7, 2, 4, 9 }, numbers());

                // Drag the last row above the first.
                object dragged = rows.GetItem(4).RowObject;
                Rectangle target = rows.GetItem(0).Bounds;
                // A point just inside the top edge of row 0, in screen coordinates as
                // DragEventArgs expects, so the drop lands above the first row.
                Point drop = rows.PointToScreen(new Point(target.Left + 5, target.Top + 1));
                DragEventArgs args = new DragEventArgs(new OLVDataObject(rows, new ArrayList { dragged }), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move);
                // OnDragDrop is protected, so it is called through reflection with the drag data a
                // real drag would carry.
                typeof(ObjectListView).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rows, new object[] { args });
                Assert.Same(dragged, rows.SelectedObject);

                Ui.Field<Button>(dialog, "btnSaveSettings").PerformClick();
                // OK writes the rows back in their shown order, with the dragged 9 now first.
                Assert.Equal(new[] { 9, 1, 7, 2, 4 }, settings.ClearenceTemplate.Select(i => i.MachineNo));
                Assert.Equal(Machine.ML2V, settings._Machine);
            }
        }

        [Fact]
        public void ARepeatedMachineNumberKeepsTheDialogOpenUntilItIsMended()
        {
            TesterSettings settings = new TesterSettings
            {
                ClearenceTemplate = new[] { 5, 6, 5 }.Select(n => new SettItem { MachineNo = n, MachineName = string.Empty }).ToList()
            };
            // The timer below drives the dialog because ShowDialog blocks until the dialog closes.
            // Its ticks run inside the dialog's message loop.
            using (var dialog = new TesterSettingsForm(settings, new TestLog(), null, null))
            using (var answerer = new DialogAnswerer(dialog) { Answer = f => DialogResult.OK })
            using (var driver = new Timer { Interval = 100 })
            {
                int step = 0;
                bool openAfterDuplicate = false;
                int shownRow = -1;
                int[] keptTemplate = null;
                Action ok = () => Ui.Field<Button>(dialog, "btnSaveSettings").PerformClick();
                driver.Tick += (s, e) =>
                {
                    // Ticks that come before the dialog is shown, or after it has closed, do
                    // nothing.
                    if (!dialog.Visible)
                    {
                        return;
                    }
                    // Stops the timer before pressing OK, so no further tick arrives while OK's
                    // message box runs its own loop.
                    driver.Stop();
                    ObjectListView rows = Ui.Field<ObjectListView>(dialog, "olvmno");
                    if (step++ == 0)
                    {
                        // The first OK meets the repeated 5 and is refused with a notification,
                        // which the answerer accepts. The timer is then restarted to check the
                        // result.
                        ok();
                        driver.Start();
                        return;
                    }
                    openAfterDuplicate = true;
                    // The refusal leaves the dialog open with the repeated row, index 2, selected.
                    // The settings still hold 5, 6, 5, so nothing was written back.
                    shownRow = rows.SelectedIndex;
                    keptTemplate = settings.ClearenceTemplate.Select(i => i.MachineNo).ToArray();
                    ((SettItem)rows.GetItem(2).RowObject).MachineNo = 7;
                    ok();
                };
                driver.Start();
                DialogResult result = dialog.ShowDialog();

                Assert.True(openAfterDuplicate);
                Assert.Equal(2, shownRow);
                Assert.Equal(new[] { 5, 6, 5 }, keptTemplate);
                Assert.Equal(new[] { "MessageBoxForm: Notification" }, answerer.Seen);
                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(new[] { 5, 6, 7 }, settings.ClearenceTemplate.Select(i => i.MachineNo));
            }
        }

        [Fact]
        public void CloseAfterEditingTheTemplateKeepsTheWindowsTemplate()
        {
            Ui.FreshStart();
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    TesterSettings settings = Ui.Field<TesterSettings>(form, "settings");
                    settings.ClearenceTemplate = new List<SettItem> { new SettItem { MachineNo = 120, MachineName = string.Empty } };
                    answerer.Answer = f =>
                    {
                        // Edits the only row from 120 to 130, then closes with the close button
                        // instead of OK.
                        Edit(Ui.Field<ObjectListView>(f, "olvmno"), 0, "130");
                        Ui.Field<Button>(f, "btnclose").PerformClick();
                        return DialogResult.Cancel;
                    };
                    Ui.Call(form, "SettingsMenuItem_Click", null, EventArgs.Empty);

                    // The edit does not reach the window's settings, which still hold 120.
                    Assert.Equal(new[] { 120 }, settings.ClearenceTemplate.Select(i => i.MachineNo));
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void AfterARefusedOkOneClickOnCloseClosesTheDialog()
        {
            TesterSettings settings = new TesterSettings
            {
                ClearenceTemplate = new[] { 5, 5 }.Select(n => new SettItem { MachineNo = n, MachineName = string.Empty }).ToList()
            };
            using (var dialog = new TesterSettingsForm(settings, new TestLog(), null, null))
            using (var answerer = new DialogAnswerer(dialog) { Answer = f => DialogResult.OK })
            using (var driver = new Timer { Interval = 100 })
            {
                int clicks = 0;
                driver.Tick += (s, e) =>
                {
                    // Once the dialog has closed, Visible is false and the && skips clicks++, so
                    // clicks stays at 2: the refused OK plus the close.
                    if (dialog.Visible && clicks++ < 3)
                    {
                        // The first click is OK, refused because 5 repeats. Each later click goes
                        // to the close button.
                        Ui.Field<Button>(dialog, clicks == 1 ? "btnSaveSettings" : "btnclose").PerformClick();
                    }
                };
                driver.Start();

                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.Equal(2, clicks);
                // The refused OK wrote nothing back, so the template still holds 5, 5.
                Assert.Equal(new[] { 5, 5 }, settings.ClearenceTemplate.Select(i => i.MachineNo));
            }
        }

        [Fact]
        public void BrowseToAFormatFileBesideTheProgramAndOkWithNoNetworkDriveKeepTheDialogWorking()
        {
            // The format file already sits in the program's folder, so Browse picks a file that
            // would be copied onto itself.
            string format = StartupFiles.Path("e20-format.format_file");
            File.WriteAllText(format, "format");
            TesterSettings settings = new TesterSettings { UseVariants = true, ClearenceTemplate = new List<SettItem>() };
            using (var dialog = new TesterSettingsForm(settings, new TestLog(), null, null))
            using (var answerer = new DialogAnswerer(dialog))
            {
                // The file already in the program's folder, and OK in the drive dialog, whose list is
                // empty on a machine without network drives.
                answerer.Answer = f => f is DriveSelectionForm ? Click(Ui.Field<Button>(f, "okButton")) : MachineViewTests.PickFile(f, format);
                try
                {
                    dialog.Show();
                    Ui.Field<Button>(dialog, "button1").PerformClick();
                    // The text box shows the file name without folder or extension.
                    Assert.Equal("e20-format", Ui.Field<TextBox>(dialog, "txtExpectedFileTicket").Text);
                    // Picking a file in the program's folder leaves its content unchanged.
                    Assert.Equal("format", File.ReadAllText(format));

                    CheckBox drive = Ui.Field<CheckBox>(dialog, "chkUseMngDrive");
                    Focus(drive);
                    drive.Checked = true;
                    // The drive dialog's title is recorded, and pressing OK on its empty list
                    // still sets no network drive.
                    Assert.Contains("DriveSelectionForm: " + StringLookup.db(-1592518291), answerer.Seen);
                    Assert.Null(DataEngine.SRC.DeviceFactory.AbacusAppGeneralSettings.Instance().NetworkMappedDrive);
                }
                finally
                {
                    File.Delete(format);
                }
            }
        }

        private static DialogResult Click(Button button)
        {
            // Clicks the button inside the answer, then reports OK as the dialog's result.
            button.PerformClick();
            return DialogResult.OK;
        }

        private static void Edit(ObjectListView list, int row, string text)
        {
            // Opens the editor on column 0 of the given row, types into the text box the list adds
            // as its editor, and commits it with FinishCellEdit.
            list.EditSubItem(list.GetItem(row), 0);
            list.Controls.OfType<TextBox>().Single().Text = text;
            list.FinishCellEdit();
        }
    }
}
