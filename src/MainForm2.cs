/*
 * Main window of the clearance tool. It keeps one clearance's machines in a list and routes each
 * batch of counted notes and barcodes to the machine that is selected. Device callbacks enter
 * through OnTotalsReceived and are moved onto the UI thread. ProcessTotals then writes rows for
 * dbManager.CurrentPockerMachine, which OnMachineSelected sets, and refreshes the per-machine and
 * clearance-wide panels. Startup runs in order: constructor, Load (splash, then LoadStartup reads
 * settings and runs the import), then Shown (registration check, then InitializeWorkspace builds
 * the communicator). Printing, exporting, creating and deleting all act on
 * dbManager.CurrentClearance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Abacus.Common;
using BrightIdeasSoftware;
using DataEngine;
using DBEngine;
using GenericSaveForm;
using LDX;
using LDX.SRC.DataClasses;
using LDX.SRC.ImageProc;
using NLog;
using OLVWrapper;
using Cysavel.RealTimeLogCtl.SRC;
using SBProtocol;
using static SBProtocol.Result_Data;
using WaitCtl.Controls;
using BarcodeContainer = DataEngine.BarcodeContainer;

/// <summary>
/// Implements ILog and ILogLDX so the form itself is handed to DbManager, MachineFactory,
/// ImportRunner and the settings form as their message sink; both interfaces end in AddMessage.
/// </summary>
public sealed class MainForm2 : GenericSavForm, ILog, ILogLDX
{
    /// <summary>
    /// NLog logger for this class; AddMessage writes every non-null message through it as well as
    /// to StaticWriter.
    /// </summary>
    private static Logger logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Built in the constructor with a reference to the form, but only registered with
    /// Application.AddMessageFilter in InitializeWorkspace, so it has no effect before Shown.
    /// </summary>
    private KeyboardMessageFilter keyboardFilter;
    /// <summary>
    /// Null until LoadStartup assigns it, which happens before that method's first await, so Shown
    /// normally sees a value; InitializeWorkspace's catch creates a default instance if it is still
    /// null.
    /// </summary>
    private TesterSettings settings;
    /// <summary>
    /// Holds the shared state most methods rely on: CurrentClearance (what is shown, printed,
    /// exported or deleted) and CurrentPockerMachine (where new notes and barcodes are written).
    /// </summary>
    private DbManager dbManager;
    /// <summary>
    /// True only while ReloadClearance repopulates the list; BeforeSorting then cancels any sort so
    /// the stored order is kept.
    /// </summary>
    private bool reloadingClearance;
    /// <summary>
    /// Raised while ResetSearch empties the search box, so SearchTextBox_TextChanged returns early
    /// instead of treating the empty text as a failed search and deselecting the machine.
    /// </summary>
    private bool clearingSearch;
    /// <summary>
    /// Replaced by CreateCommunicator, which disposes the previous instance first; OnFormClosed
    /// disposes the last one.
    /// </summary>
    private DeviceCommunicator communicator;
    /// <summary>
    /// Loaded in MainForm2_Shown and reloaded by ApplyRegistration; CreateCommunicator refuses to
    /// build a device link while it is null or not registered.
    /// </summary>
    private AuthCont authCont;
    private DirectoryImageProcessor imageProcessor;
    private MachineFactory machineFactory;
    /// <summary>
    /// Set to the machine that received the last stored batch, and set to null when a batch is
    /// refused because the clearance is locked or no machine is selected.
    /// </summary>
    private PokerMachineOLVContainer lastCountedMachine;
    /// <summary>
    /// Page index passed to ClearancePrinter; PrintButton_Click resets it to 0 before each job and
    /// PrintCurrentPage advances it after every page.
    /// </summary>
    private int printPageNumber;
    /// <summary>
    /// Start time and planned length of a timed progress run; ProgressTimer_Tick turns the elapsed
    /// share of progressDuration into a percentage.
    /// </summary>
    private DateTime progressStart;
    private TimeSpan progressDuration;
    /// <summary>
    /// Stamped by OnStackerProgress on every stacker report; StackerTimer_Tick hides the stacker
    /// labels once this is more than 2 seconds old.
    /// </summary>
    private DateTime lastStackerUpdate;
    /// <summary>
    /// Maps machine ID to its list row, filled by BuildItemIndex whenever the rows are rebuilt (by
    /// UpdateColumnVisibility or a sort) and read by search and by SelectNextMachineIfBalanced. IDs
    /// must be unique within a clearance, because Dictionary.Add throws on a repeated key.
    /// </summary>
    private Dictionary<int, OLVListItem> itemsById = new Dictionary<int, OLVListItem>();
    /// <summary>
    /// Database file kept in the application's start-up folder; handed to DbManager as DbName in
    /// the constructor.
    /// </summary>
    private string databasePath = Path.Combine(Application.StartupPath, StringLookup.db(-1592510085));
    /// <summary>
    /// Choice made in ChoiceDialog for the current batch. ProcessTotals resets it to Cancel after
    /// use, so a choice never carries over to the next batch.
    /// </summary>
    private ClearanceAction pendingAction = ClearanceAction.Cancel;
    /// <summary>
    /// Source of random barcode values for SimulateBarcodesButton_Click only.
    /// </summary>
    private Random random = new Random();

    /// <summary>
    /// Controls and components created and laid out by InitializeComponent; components owns the
    /// timers, image list, tooltips and context menus and is disposed in Dispose.
    /// </summary>
    private IContainer components;
    private MenuStrip menuStrip;
    private ToolStripMenuItem fileMenuItem;
    private ToolStripMenuItem exitMenuItem;
    private ToolStripMenuItem toolsMenuItem;
    private ToolStripMenuItem helpMenuItem;
    private ToolStripMenuItem aboutMenuItem;
    private ToolStrip toolStrip;
    private ToolStripButton importButton;
    private ToolStripButton exportButton;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel portCaptionLabel;
    private ToolStripStatusLabel portLabel;
    private ToolStripStatusLabel infoCaptionLabel;
    private ToolStripStatusLabel infoLabel;
    private Label operatorLabel;
    private TextBox operatorTextBox;
    private ToolStripMenuItem settingsMenuItem;
    private Grouper grouper;
    private ObjectListView machinesListView;
    private OLVColumn machineNumberColumn;
    private OLVColumn machineNameColumn;
    private OLVColumn machineSumColumn;
    private HeaderFormatStyle headerFormatStyle;
    private HotItemStyle hotItemStyle;
    private ToolStripButton printButton;
    private ToolStripButton selectionButton;
    private ToolStripButton newClearanceButton;
    private Label machinesLabel;
    private Label dateLabel;
    private DateTimePicker datePicker;
    private ObjectListView machineNotesListView;
    private OLVColumn denominationColumn;
    private OLVColumn countColumn;
    private ObjectListView totalNotesListView;
    private OLVColumn totalDenominationColumn;
    private OLVColumn totalCountColumn;
    private Label totalNotesLabel;
    private Label totalSumLabel;
    private TextBox totalSumTextBox;
    private ToolStripButton reserveButton;
    private TextBox machineSumTextBox;
    private Label machineSumLabel;
    private Label machineNotesLabel;
    private ToolStripButton deleteClearanceButton;
    private Timer blinkTimer;
    private PrintDialog printDialog;
    private PrintPreviewDialog printPreviewDialog;
    private ObjectListView barcodesListView;
    private OLVColumn barcodeColumn;
    private Label sloganLabel;
    private ContextMenuStrip barcodesContextMenu;
    private ToolStripMenuItem deleteBarcodeMenuItem;
    private ContextMenuStrip spareContextMenu;
    private ToolStripMenuItem clearancesMenuItem;
    private ToolStripProgressBar progressBar;
    private Timer progressTimer;
    private OLVColumn ticketsColumn;
    private Timer idleTimer;
    private ImageList imageList;
    private TextBox totalTicketsTextBox;
    private Label totalTicketsLabel;
    private GradientPanel gradientPanel;
    private Panel messagePanel;
    private Label messageLabel;
    private RTLog realTimeLog;
    private UserSplitter logSplitter;
    private ToolTip toolTip;
    private TextBox searchTextBox;
    private Label searchLabel;
    private ToolStripButton resetMachineButton;
    private OLVColumn sumColumn;
    private OLVColumn totalSumColumn;
    private ToolStripStatusLabel linkStatusLabel;
    private ToolStripStatusLabel spacerStatusLabel;
    private Timer searchTimer;
    private OLVColumn iconColumn;
    private ToolStripButton restoreOrderButton;
    private HeaderFormatStyle headerFormatStyle2;
    private HeaderFormatStyle headerFormatStyle3;
    private Label countedLabel;
    private PictureBox logoPictureBox;
    private ToolTip barcodeToolTip;
    private Label licenseInfoLabel;
    private ToolStripMenuItem registrationMenuItem;
    private OLVColumn expectedColumn;
    private OLVColumn differenceColumn;
    private ToolStripButton simulateButton;
    private ToolStripMenuItem addBarcodeMenuItem;
    private ToolStripStatusLabel connectionCaptionLabel;
    private ToolStripStatusLabel connectionLabel;
    private ToolStripStatusLabel machineCaptionLabel;
    private ToolStripStatusLabel machineTypeLabel;
    private Label stacker2Label;
    private Label stacker1Label;
    private Timer stackerTimer;
    private ToolStripButton simulateBarcodesButton;
    private Label clearanceLabel;
    private OLVColumn expectedTicketsColumn;
    private OLVColumn ticketDifferenceColumn;
    private ToolStripStatusLabel extraStatusLabel;

    public MainForm2()
    {
        SettFileName = StringLookup.db(-1592510139);
        // Created before InitializeComponent, but not yet installed as a message filter.
        keyboardFilter = new KeyboardMessageFilter(this);
        InitializeComponent();
        Offset = 5;
        AddMessage(MessClass.Warning, StringLookup.db(-1592510128));
        // Any failure below is only reported in a message box, so the form still opens and fields
        // set later in this block, such as imageProcessor, can stay null.
        try
        {
            // The form passes itself as the logger, and the database file is the one under the
            // start-up folder.
            dbManager = new DbManager(this) { DbName = databasePath };
            // OnTotalsReceived is the single entry point through which counted batches from any
            // device type reach this form.
            machineFactory = new MachineFactory(this, dbManager, OnTotalsReceived);
            AbacusRegistrationForm.GetHWId();
            // The live log and its splitter start hidden; ToggleLog and SetLogVisible show them.
            realTimeLog.Visible = false;
            logSplitter.Visible = false;
            machinesListView.AddDecoration(new SelectionOverlay());
            machinesListView.UseCustomSelectionColors = true;
            machinesListView.HighlightBackgroundColor = Color.Wheat;
            machinesListView.HighlightForegroundColor = Color.Black;
            machinesListView.UseTranslucentSelection = true;
            ((OLVColumn)machinesListView.Columns[0]).ImageGetter = GetRowImageName;
            ((OLVColumn)barcodesListView.Columns[0]).ImageGetter = row => ((BarcodeContainer)row).IconName;
            machinesListView.CellEditActivation = ObjectListView.CellEditActivateMode.DoubleClick;
            searchTextBox.GotFocus += (sender, e) => searchTextBox.BackColor = Color.LightGreen;
            searchTextBox.LostFocus += (sender, e) => searchTextBox.BackColor = Color.White;
            spacerStatusLabel.Text = string.Empty;
            barcodeToolTip.SetToolTip(barcodesListView, StringLookup.db(-1592510282));
            licenseInfoLabel.Visible = false;
            if (!Directory.Exists(StringLookup.db(-1592510222)))
            {
                Directory.CreateDirectory(StringLookup.db(-1592510222));
            }
            // Port and connection labels stay hidden until ShowMachineType learns the device type.
            HideMachineStatusLabels();
            simulateButton.Visible = false;
            // Appends the calling assembly's version to the window title.
            string version = Assembly.GetCallingAssembly().GetName().Version.ToString();
            Text = Text + StringLookup.db(-1592510271) + version;
            // Starts the 500 ms check that hides stale stacker labels.
            stackerTimer.Start();
            // Created for every device type, but started only by StartImageProcessing when the
            // device is an ImageCounter.
            imageProcessor = new DirectoryImageProcessor(this);
        }
        catch (Exception ex)
        {
            MessageBox.Show(StringLookup.db(-1592510250) + ex.Message, StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    /// <summary>
    /// Called by the device side, possibly from a worker thread. Invoke runs ProcessTotals on the
    /// UI thread and blocks the caller until it finishes, so the next batch is not handed over
    /// before this one is stored. When called from the UI thread, as the simulate buttons do, it
    /// runs directly.
    /// </summary>
    private void OnTotalsReceived(ToTalContainer totals)
    {
        Invoke(new Action(() => ProcessTotals(totals)));
    }

    /// <summary>
    /// Resets the port and connection status pairs to hidden; ShowMachineType calls it first so
    /// only the pair that fits the device type ends up visible.
    /// </summary>
    private void HideMachineStatusLabels()
    {
        portLabel.Visible = false;
        portCaptionLabel.Visible = false;
        connectionCaptionLabel.Visible = false;
        connectionLabel.Visible = false;
    }

    /// <summary>
    /// Counter and CounterWithBarcode show the port pair, while ImageCounter and SortingCounter
    /// show the connection pair. Each also sets machineTypeLabel. Any other value leaves both pairs
    /// hidden and the type label unchanged.
    /// </summary>
    private void ShowMachineType(Machine machine)
    {
        HideMachineStatusLabels();
        switch (machine)
        {
            case Machine.Counter:
                machineTypeLabel.Text = StringLookup.db(-1592510421);
                portLabel.Visible = true;
                portCaptionLabel.Visible = true;
                return;
            case Machine.CounterWithBarcode:
                portLabel.Visible = true;
                portCaptionLabel.Visible = true;
                machineTypeLabel.Text = StringLookup.db(-1592510432);
                return;
            case Machine.ImageCounter:
                connectionCaptionLabel.Visible = true;
                connectionLabel.Visible = true;
                machineTypeLabel.Text = StringLookup.db(-1592510410);
                return;
            case Machine.SortingCounter:
                connectionCaptionLabel.Visible = true;
                connectionLabel.Visible = true;
                machineTypeLabel.Text = StringLookup.db(-1592510454);
                return;
        }
    }

    /// <summary>
    /// Decides whether a new batch may replace or extend existing data without first asking the
    /// operator. True means ChoiceDialog will be shown. Any exception is logged and treated as no
    /// need to ask.
    /// </summary>
    private bool ShouldAskBeforeCounting(PokerMachineOLVContainer machine)
    {
        try
        {
            // For a sorting counter the answer comes from the flag that OnMachineSelected stored
            // in the machine's tag when it was selected.
            if (settings._Machine == Machine.SortingCounter)
            {
                PokerMachineTag tag = machine.PrimeObject.Tag as PokerMachineTag;
                bool wasEmpty = tag.WasEmptyBeforeSelection;
                // Setting the flag means later batches for the same selection go in without a
                // prompt; only the first batch after selecting a machine that already held data
                // asks.
                tag.WasEmptyBeforeSelection = true;
                return !wasEmpty;
            }
            // For other devices: ask only if the machine is counted and holds a positive sum or at
            // least one barcode. For example, counted with sum 0 and two barcodes asks; counted
            // with sum 0 and no barcodes does not.
            return machine.Counted && (machine.Sum > 0 || machine.BarCodes != null && machine.BarCodes.Count > 0);
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592510464) + ex.Message);
        }
        return false;
    }

    /// <summary>
    /// Stores one counted batch for the selected machine. Refused when the batch is empty, the
    /// clearance is locked or no machine is selected; otherwise the existing data may be confirmed,
    /// appended to or overwritten. The batch is then written, every panel is refreshed and
    /// autoscroll is applied. Runs on the UI thread via OnTotalsReceived.
    /// </summary>
    private void ProcessTotals(ToTalContainer totals)
    {
        int step = 0;
        try
        {
            // The image processor is ticked for every batch before any check, as OnStackerProgress
            // also does.
            imageProcessor.Tick();
            AddMessage(MessClass.Warning, string.Format(StringLookup.db(-1592510366), step * 20));
            // A batch is dropped silently only when both barcodes and notes are null or empty. A
            // batch with barcodes but no notes, or the reverse, goes on.
            if (totals.BarCodes == null || totals.BarCodes.Count == 0)
            {
                if (totals.Notes == null || totals.Notes.Count == 0)
                {
                    return;
                }
            }
            // A locked clearance takes no new counts; the operator sees a status line and a
            // warning box.
            if (IsClearanceLocked())
            {
                lastCountedMachine = null;
                ShowMessage(StringLookup.db(-1592508505), Color.Blue);
                MessageBox.Show(StringLookup.db(-1592508519), StringLookup.db(-1592508637), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Read through Invoke; null when nothing is selected, so there is no machine to store
            // the batch for.
            PokerMachineOLVContainer machine = GetSelectedMachine();
            if (machine == null)
            {
                lastCountedMachine = null;
                ShowMessage(StringLookup.db(-1592508619), Color.Red);
                return;
            }
            bool askUser = ShouldAskBeforeCounting(machine);
            // A batch flagged MustOverWrite skips the prompt and clears any earlier choice.
            if (totals.MustOverWrite)
            {
                askUser = false;
                pendingAction = ClearanceAction.Cancel;
            }
            if (askUser)
            {
                ChoiceDialog dialog = new ChoiceDialog(true);
                dialog.ShowDialog();
                // The choice is kept in pendingAction so the write step below can still see it
                // after the dialog closes.
                pendingAction = dialog.GetSelectedChoice();
                switch (dialog.GetSelectedChoice())
                {
                    // Append keeps the stored notes and barcodes; the new batch is simply added to
                    // them.
                    case ClearanceAction.Append:
                        machinesListView.Refresh();
                        break;
                    // Overwrite clears the machine's stored notes and barcodes, and all panels are
                    // redrawn empty, before the new batch is written.
                    case ClearanceAction.Overwrite:
                        ClearNotesAndBarcodes();
                        LoadBarcodes();
                        RefreshMachineNotes();
                        RefreshTotals();
                        UpdateCountedLabel();
                        machinesListView.Refresh();
                        break;
                    // Same as Overwrite, but also clears the search box, with a sound, through
                    // ResetSearch.
                    case ClearanceAction.OverwriteAndReset:
                        ClearNotesAndBarcodes();
                        LoadBarcodes();
                        RefreshMachineNotes();
                        RefreshTotals();
                        UpdateCountedLabel();
                        ResetSearch();
                        machinesListView.Refresh();
                        break;
                    // Cancel stores nothing and drops the selection, so a repeated batch cannot
                    // land on this machine by accident.
                    case ClearanceAction.Cancel:
                        machinesListView.DeselectAll();
                        machinesListView.Refresh();
                        return;
                }
            }
            lastCountedMachine = machine;
            // A counted machine under a pending Overwrite has its notes and barcodes cleared here
            // as well, before the new rows are added.
            if (machine.Counted && pendingAction == ClearanceAction.Overwrite)
            {
                ClearNotesAndBarcodes();
            }
            // The choice applies to this batch only.
            pendingAction = ClearanceAction.Cancel;
            // Barcodes are stored only when the settings enable them; otherwise they are ignored
            // even if the device sent some.
            if (settings.UseBarcode && totals.BarCodes != null)
            {
                // The Select is lazy; ToArray runs it so each code string becomes a
                // BarcodeContainer before the bulk insert.
                IEnumerable<BarcodeContainer> barcodes = totals.BarCodes.Select(code => new BarcodeContainer { BarCode = code });
                dbManager.AddBarcodesBulk(barcodes.ToArray());
            }
            if (totals.Notes != null)
            {
                // For MustOverWrite, the current machine's stored notes are cleared before the new
                // batch is added.
                if (totals.MustOverWrite)
                {
                    ClearNotes();
                }
                // Only denominations in the built currency list are kept. A note of any
                // denomination not in that list is dropped without a message.
                List<int> allowedDenominations = new AustraliaCurrencyContainer().GetBuildDenominationsList();
                // ToNoteContainer stamps each note with dbManager.CurrentPockerMachine.Id, so the
                // rows belong to the machine that OnMachineSelected made current.
                IEnumerable<NoteContainer> notes = totals.Notes.Select(ToNoteContainer).Where(note => allowedDenominations.Contains(note.Denomination));
                dbManager.AddNotesBulk(notes.ToArray());
            }
            // The row recomputes its values from the database before the breakdown, totals and
            // counted label are redrawn.
            machine.Update(null);
            RefreshMachineNotes();
            RefreshTotals();
            UpdateCountedLabel();
            machine.UpdateRequired();
            SetProgress(100);
            LoadBarcodes();
            ShowMessage(totals.ToString(), Color.Brown);
            SetMachinesEnabled(true);
            // Autoscroll applies only when expected values are in use. A balanced machine, with
            // Difference 0, moves the selection to the next row and clears the search. An
            // unbalanced one plays the timeout sound and stays selected so the operator sees it.
            if ((settings.UseExpectedTicket || settings.UseVariants) && settings.Autoscroll)
            {
                if (SelectNextMachineIfBalanced(machine))
                {
                    ResetSearch();
                }
                else
                {
                    SBSoundPlayer.PlayTimeout();
                }
            }
            else
            {
                StaticWriter.Send(StaticWriter.Level.Info, StringLookup.db(-1592508650));
                ResetSearch();
                StaticWriter.Send(StaticWriter.Level.Info, StringLookup.db(-1592508549));
            }
            StaticWriter.Send(StaticWriter.Level.Info, StringLookup.db(-1592508577));
        }
        catch (Exception ex)
        {
            ShowMessage(StringLookup.db(-1592508763) + ex.Message, Color.Red);
            AddMessage(MessClass.Error, StringLookup.db(-1592508763) + ex.Message);
            StaticWriter.Send(StaticWriter.Level.Error, StringLookup.db(-1592508747) + ex.Message);
        }
        finally
        {
            // Runs even after an error or an early return, and updates whichever machine is
            // selected now, which after autoscroll is the next one.
            GetSelectedMachine()?.Update(null);
        }
    }

    /// <summary>
    /// Returns true when the machine's Difference is 0 and then selects the next row in itemsById
    /// order. For the last row, or when itemsById has no entry for the machine, the index check
    /// fails and the selection stays, yet true is still returned.
    /// </summary>
    private bool SelectNextMachineIfBalanced(PokerMachineOLVContainer machine)
    {
        if (machine.Difference == 0)
        {
            OLVListItem current = FindItem(machine.ID);
            List<OLVListItem> items = new List<OLVListItem>(itemsById.Values);
            int index = items.IndexOf(current);
            if (index != -1 && index < items.Count - 1)
            {
                index++;
                items[index].Selected = true;
                // EnsureVisible scrolls the list so the newly selected row can be seen.
                machinesListView.EnsureVisible(index);
            }
            return true;
        }
        return false;
    }

    public bool IsListFocused()
    {
        return machinesListView.Focused;
    }

    /// <summary>
    /// ImageGetter for the first machine column; the returned name is a key into imageList.
    /// </summary>
    public object GetRowImageName(object row)
    {
        return ((PokerMachineOLVContainer)row).ImageName;
    }

    /// <summary>
    /// Moves the status-bar progress bar through Invoke. Any exception, such as from a form whose
    /// handle is gone, is swallowed so a progress update never stops the caller.
    /// </summary>
    private void SetProgress(int value)
    {
        try
        {
            Invoke(new Action(() => progressBar.Value = value));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Shows a coloured status line, placed 20 px from the left and about centred vertically: with
    /// a 38 px panel and a 15 px label, top = 19 - 7 - 3 = 9. Exceptions are swallowed.
    /// </summary>
    private void ShowMessage(string text, Color color)
    {
        try
        {
            Invoke(new Action(() =>
            {
                messageLabel.ForeColor = color;
                messageLabel.Text = text;
                int top = messagePanel.Height / 2 - messageLabel.Height / 2 - 3;
                messageLabel.Location = new Point(20, top);
            }));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Makes the licence line above the panels visible and sets its text and colour; CheckDaysLeft
    /// passes an empty string to blank it.
    /// </summary>
    private void ShowLicenseInfo(string text, Color color)
    {
        try
        {
            Invoke(new Action(() =>
            {
                licenseInfoLabel.Visible = true;
                licenseInfoLabel.ForeColor = color;
                licenseInfoLabel.Text = text;
            }));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Writes the status-bar info label through Invoke; exceptions are swallowed.
    /// </summary>
    private void ShowInfo(string text, Color color)
    {
        try
        {
            Invoke(new Action(() =>
            {
                infoLabel.ForeColor = color;
                infoLabel.Text = text;
            }));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Recomputes the counted-machines label on the UI thread; see UpdateCountedLabelOnUi.
    /// </summary>
    private void UpdateCountedLabel()
    {
        try
        {
            Invoke(new Action(UpdateCountedLabelOnUi));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Rebuilds the barcode list for the selected machine. The list is emptied and the header set
    /// to 0 first, so with no selection or no barcodes it stays empty and reads 0.
    /// </summary>
    private void LoadBarcodes()
    {
        PokerMachineOLVContainer machine = GetSelectedMachine();
        barcodesListView.ClearObjects();
        UpdateBarcodeHeader(0);
        if (machine == null)
        {
            return;
        }
        if (machine.BarCodes == null)
        {
            return;
        }
        barcodesListView.AddObjects(machine.BarCodes);
        UpdateBarcodeHeader(machine.BarCodes.Count);
    }

    /// <summary>
    /// The header shows a caption followed by the barcode count; DeleteBarcodeMenuItem_Click passes
    /// the count still in the view.
    /// </summary>
    private void UpdateBarcodeHeader(int count)
    {
        Invoke(new Action(() =>
        {
            barcodeColumn.Text = StringLookup.db(-1592510042) + count.ToString();
            barcodesListView.Refresh();
        }));
    }

    private void SetMachinesEnabled(bool enabled)
    {
        Invoke(new Action(() => machinesListView.Enabled = enabled));
    }

    /// <summary>
    /// Stops the image processor and pauses 100 ms before the base closing logic runs. A failure is
    /// logged and shown in a message box.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        try
        {
            imageProcessor.Stop();
            System.Threading.Thread.Sleep(100);
            base.OnFormClosing(e);
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592508798) + ex.Message);
            MessageBox.Show(StringLookup.db(-1592508690) + ex.Message, StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    /// <summary>
    /// The communicator is disposed only after the base handler has run; any exception here is
    /// ignored, since the form is already closed.
    /// </summary>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        try
        {
            base.OnFormClosed(e);
            if (communicator != null)
            {
                communicator.Dispose();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Every column's FillsFreeSpace is first cleared. The loop then walks from the last column to
    /// the first and sets it again on each visible column, so all visible columns end up with
    /// FillsFreeSpace true.
    /// </summary>
    public static void FitColumnsToSpace(ObjectListView listView)
    {
        foreach (object column in listView.Columns)
        {
            ((OLVColumn)column).FillsFreeSpace = false;
        }
        for (int i = listView.Columns.Count - 1; i > -1; i--)
        {
            OLVColumn column = (OLVColumn)listView.Columns[i];
            if (column.IsVisible)
            {
                column.FillsFreeSpace = true;
            }
        }
    }

    /// <summary>
    /// A splitter position below 200 is raised to 200 before the log is shown. Setting Dock to None
    /// and back to Bottom makes the log re-dock against the splitter.
    /// </summary>
    public void SetLogVisible(bool visible)
    {
        Invoke(new Action(() =>
        {
            if (logSplitter.SplitPosition < 200)
            {
                logSplitter.SplitPosition = 200;
            }
            logSplitter.Visible = visible;
            Refresh();
            realTimeLog.Visible = visible;
            realTimeLog.Dock = DockStyle.None;
            realTimeLog.Dock = DockStyle.Bottom;
        }));
    }

    public void ToggleLog()
    {
        if (!realTimeLog.Visible)
        {
            SetLogVisible(true);
            return;
        }
        SetLogVisible(false);
    }

    /// <summary>
    /// blinkTimer fires once after 10 ms and then stops itself, redrawing the machine list.
    /// </summary>
    public void StartBlink()
    {
        blinkTimer.Start();
    }

    /// <summary>
    /// Null messages are ignored; everything else goes to NLog and to StaticWriter at the same
    /// level.
    /// </summary>
    public void AddMessage(MessClass level, string message)
    {
        if (message == null)
        {
            return;
        }
        logger.Log(ToLogLevel(level), message);
        StaticWriter.Send(level, message);
    }

    /// <summary>
    /// Error, Info and Warning map to NLog levels directly; any other value is logged as Info.
    /// </summary>
    private LogLevel ToLogLevel(MessClass level)
    {
        switch (level)
        {
            case MessClass.Error:
                return LogLevel.Error;
            case MessClass.Info:
                return LogLevel.Info;
            case MessClass.Warning:
                return LogLevel.Warn;
            default:
                return LogLevel.Info;
        }
    }

    /// <summary>
    /// Builds the device link for the current settings. It requires a registered licence and
    /// disposes the old link before the factory creates a new one for settings._Machine.
    /// Image-capable links also get the connection and stacker-progress callbacks. Errors go to the
    /// port label, status line, info label and both logs.
    /// </summary>
    private void CreateCommunicator()
    {
        try
        {
            if (authCont == null || !authCont.IsRegistered)
            {
                AddMessage(MessClass.Warning, StringLookup.db(-1592508679));
                return;
            }
            if (communicator != null)
            {
                communicator.Dispose();
            }
            communicator = machineFactory.Create(settings, settings._Machine);
            // Only DeviceCommunicatorWithImages exposes the Connected and Progress callbacks;
            // other communicators report through OnTotalsReceived alone.
            DeviceCommunicatorWithImages withImages = communicator as DeviceCommunicatorWithImages;
            if (withImages != null)
            {
                withImages.Connected = OnConnected;
                withImages.Progress = OnStackerProgress;
            }
            portLabel.Text = settings.Port;
        }
        catch (Exception ex)
        {
            portLabel.Text = StringLookup.db(-1592508892) + ex.Message;
            ShowMessage(ex.Message, Color.Red);
            ShowInfo(StringLookup.db(-1592508892) + ex.Message, Color.Red);
            StaticWriter.Send(StaticWriter.Level.Error, StringLookup.db(-1592508873) + ex.Message);
            AddMessage(MessClass.Error, StringLookup.db(-1592508873) + ex.Message + StringLookup.db(-1592508899) + ex.StackTrace);
        }
    }

    /// <summary>
    /// Runs from the Load handler after the splash closes. It is async void, so every exception
    /// must be caught here. Settings are read before the first await, and the import decides
    /// whether to exit, stop, or go on to reopen the last clearance.
    /// </summary>
    private async void LoadStartup()
    {
        try
        {
            // With no settings stored, the tables are dropped and created again behind a wait
            // indicator.
            if (!dbManager.TestIfSettingsExists())
            {
                Waiter.Wait(new Action(() => dbManager.DropAndCreateTablesSync()), StringLookup.db(-1592510153), 100);
            }
            settings = dbManager.GetSettings();
            // No stored settings: an empty template is created and saved at once so later reads
            // find it.
            if (settings == null)
            {
                settings = new TesterSettings { ClearenceTemplate = new List<SettItem>() };
                dbManager.SetSettings(settings);
            }
            LoginResult result = await new ImportRunner(this, this, dbManager).RunImportAsync();
            // Exit closes the window. Any other non-success result leaves it open without loading
            // the last clearance.
            if (result == LoginResult.Exit)
            {
                Close();
                return;
            }
            if (result != LoginResult.Success)
            {
                return;
            }
            // The last clearance is the one whose old-style display string equals
            // settings.LastCurentID. It is bookmarked and made current so LoadBookmarkedClearance
            // shows it.
            Clearance lastClearance = dbManager.GetAllClearances().Where(IsLastCurrentClearance).FirstOrDefault();
            if (lastClearance != null)
            {
                dbManager.BookMarkClearance(lastClearance);
                dbManager.CurrentClearance = lastClearance;
                LoadBookmarkedClearance();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(string.Concat(StringLookup.db(-1592510207), ex.Message, StringLookup.db(-1592510097), ex.StackTrace), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Runs once from MainForm2_Shown after the licence check. It installs the keyboard filter,
    /// builds the device link, shows the bookmarked clearance with empty breakdowns, applies
    /// settings to columns, buttons and barcode panels, and starts image processing. A failure is
    /// logged and guarantees settings is not null.
    /// </summary>
    private void InitializeWorkspace()
    {
        try
        {
            string drive;
            // A missing network drive is only reported; setup goes on.
            if (!DriveSelectionForm.IsNetworkDriveAvailable(out drive))
            {
                MessageBox.Show(StringLookup.db(-1592508907) + drive + StringLookup.db(-1592508802), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            totalSumTextBox.Text = StringLookup.db(-1592508848);
            machineSumTextBox.Text = StringLookup.db(-1592508848);
            // New clearances default to the day before today.
            datePicker.Value = DBEngine.Util.GetYesterdayDate();
            Application.AddMessageFilter(keyboardFilter);
            CreateCommunicator();
            Refresh();
            LoadBookmarkedClearance();
            ShowEmptyBreakDown(machineNotesListView);
            ShowEmptyBreakDown(totalNotesListView);
            RefreshTotals();
            UpdateCountedLabel();
            UpdateColumnVisibility();
            UpdateClearanceButtons();
            totalTicketsTextBox.Visible = settings.UseBarcode;
            totalTicketsLabel.Visible = settings.UseBarcode;
            barcodesListView.Visible = settings.UseBarcode;
            statusStrip.BackColor = Color.Wheat;
            UpdateDeleteButton();
            ShowMachineType(settings._Machine);
            StartImageProcessing();
        }
        catch (Exception ex)
        {
            StaticWriter.Send(StaticWriter.Level.Error, StringLookup.db(-1592509020) + ex.Message);
            AddMessage(MessClass.Error, StringLookup.db(-1592509046) + ex.Message);
            if (settings == null)
            {
                settings = new TesterSettings();
            }
        }
    }

    /// <summary>
    /// Only an ImageCounter needs the directory processor. It is stopped first, so a call after a
    /// settings change restarts it with the current settings-file path instead of running twice,
    /// and leaves it stopped for any other device type.
    /// </summary>
    private void StartImageProcessing()
    {
        imageProcessor.Stop();
        if (settings._Machine == Machine.ImageCounter)
        {
            string path = DriveSelectionForm.GetSettingsFilePath();
            imageProcessor.Start(path);
        }
    }

    /// <summary>
    /// Returns expected values keyed by machine number, read from the configured file with the
    /// format file and the variant and ticket flags. A missing file is reported and gives null,
    /// which CreateClearance treats as an error.
    /// </summary>
    private Dictionary<int, ExpectedValuesContainer> LoadExpectedValues()
    {
        if (!File.Exists(settings.ExpectedValsFile))
        {
            MessageBox.Show(StringLookup.db(-1592509037) + settings.ExpectedValsFile + StringLookup.db(-1592508944), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2);
            return null;
        }
        return ExpectedValsLoader2.LoadExpected(settings.ExpectedValsFile, settings.ExpectedFormatFile, settings.UseVariants, settings.UseExpectedTicket);
    }

    /// <summary>
    /// Shows the bookmarked clearance. With no bookmark the list stays empty. Otherwise the fully
    /// loaded clearance gets fresh tags, becomes current, is saved in the settings as
    /// LastCurentID for LoadStartup, and is shown in its stored order with labels, buttons and
    /// columns updated. The first row is selected when there is one.
    /// </summary>
    private void LoadBookmarkedClearance()
    {
        machinesListView.ClearObjects();
        clearanceLabel.Text = string.Empty;
        Clearance bookmarked = dbManager.GetBookMarkedClearance();
        if (bookmarked == null)
        {
            return;
        }
        Clearance clearance = dbManager.GetFilledClearance(bookmarked.Id);
        // Fresh tags clear any per-selection state left from an earlier load.
        AttachTags(clearance);
        dbManager.CurrentClearance = clearance;
        settings.LastCurentID = ClearanceExt.DisplayedStringOldStyle(clearance);
        dbManager.SetSettings(settings);
        List<PokerMachineOLVContainer> machines = dbManager.CurrentClearance.MachineConts.Select(m => OnePokerMachineContainerEx.BuildOVL(m)).ToList();
        // Note counts stay read-only until a machine is selected in an unlocked clearance.
        machineNotesListView.CellEditActivation = ObjectListView.CellEditActivateMode.None;
        machinesListView.ClearObjects();
        machinesListView.BeginUpdate();
        machinesListView.AddObjects(machines);
        machinesListView.EndUpdate();
        // The list is in stored order again, so there is nothing to restore.
        restoreOrderButton.Enabled = false;
        operatorTextBox.Text = dbManager.CurrentClearance.OperatorName;
        Clearance current = dbManager.CurrentClearance;
        clearanceLabel.Text = current == null ? null : ClearanceExt.DisplayedString(current);
        UpdateDeleteButton();
        UpdateClearanceButtons();
        UpdateColumnVisibility();
        ShowMessage(StringLookup.db(-1592509180), Color.Black);
        if (machinesListView.Items.Count > 0)
        {
            machinesListView.SelectedIndex = 0;
        }
        RefreshTotals();
        // Resetting a machine is allowed only while the clearance is unlocked.
        resetMachineButton.Enabled = !IsClearanceLocked();
    }

    /// <summary>
    /// The settings form edits the same settings object in place, so the old port is captured
    /// before the dialog to detect a change. On OK the settings are saved, the device link is
    /// rebuilt and image processing is restarted.
    /// </summary>
    private void SettingsMenuItem_Click(object sender, EventArgs e)
    {
        TesterSettingsForm form = new TesterSettingsForm(settings, this, authCont, dbManager);
        string oldPort = settings.Port;
        try
        {
            if (form.ShowDialog() == DialogResult.OK)
            {
                UpdateColumnVisibility();
                UpdateDeleteButton();
                totalTicketsTextBox.Visible = settings.UseBarcode;
                totalTicketsLabel.Visible = settings.UseBarcode;
                barcodesListView.Visible = settings.UseBarcode;
                if (oldPort != settings.Port)
                {
                    portLabel.Text = settings.Port;
                }
                ShowMachineType(settings._Machine);
                dbManager.SetSettings(settings);
                CreateCommunicator();
                StartImageProcessing();
            }
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592509077) + ex.Message + StringLookup.db(-1592508899) + ex.StackTrace);
            ShowMessage(StringLookup.db(-1592509071) + ex.Message, Color.Red);
        }
    }

    /// <summary>
    /// Export and print need a current clearance.
    /// </summary>
    private void UpdateClearanceButtons()
    {
        if (dbManager.CurrentClearance != null)
        {
            exportButton.Enabled = true;
            printButton.Enabled = true;
            return;
        }
        exportButton.Enabled = false;
        printButton.Enabled = false;
    }

    /// <summary>
    /// Deleting needs an unlocked clearance and the DisplayDeleteClearanceButton setting.
    /// </summary>
    private void UpdateDeleteButton()
    {
        deleteClearanceButton.Enabled = !dbManager.IsClearanceLocked() && settings.DisplayDeleteClearanceButton;
    }

    /// <summary>
    /// Starts with every column hidden. Index 2 (the name column) is then set by
    /// UpdateNameColumnVisibility and skipped by the loop. Every other column is shown unless its
    /// header text matches a feature column whose setting is off. Changing a header text therefore
    /// changes this logic. RebuildColumns makes new rows, so the ID map is built again after it.
    /// </summary>
    private void UpdateColumnVisibility()
    {
        foreach (OLVColumn column in machinesListView.AllColumns)
        {
            column.IsVisible = false;
        }
        int count = machinesListView.AllColumns.Count;
        UpdateNameColumnVisibility();
        for (int i = 0; i < count; i++)
        {
            if (i != 2)
            {
                OLVColumn column = machinesListView.AllColumns[i];
                column.IsVisible = true;
                // The ticket column needs UseBarcode, the expected and difference columns need
                // UseVariants, and the expected-ticket and ticket-difference columns need
                // UseExpectedTicket.
                if (column.Text == StringLookup.db(-1592509096) && !settings.UseBarcode)
                {
                    column.IsVisible = false;
                }
                if (column.Text == StringLookup.db(-1592509638) && !settings.UseVariants)
                {
                    column.IsVisible = false;
                }
                if (column.Text == StringLookup.db(-1592509270) && !settings.UseVariants)
                {
                    column.IsVisible = false;
                }
                if (column.Text == StringLookup.db(-1592509251) && !settings.UseExpectedTicket)
                {
                    column.IsVisible = false;
                }
                if (column.Text == StringLookup.db(-1592509308) && !settings.UseExpectedTicket)
                {
                    column.IsVisible = false;
                }
            }
        }
        machinesListView.RebuildColumns();
        BuildItemIndex();
    }

    /// <summary>
    /// After sizing to content, each column is widened to at least its header text width plus 10
    /// px. For example, a header measuring 60 px over 45 px of content becomes 70 px.
    /// </summary>
    public static void AutoSizeColumns(ListView listView)
    {
        listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        ListView.ColumnHeaderCollection columns = listView.Columns;
        for (int i = 0; i < columns.Count; i++)
        {
            int headerWidth = TextRenderer.MeasureText(columns[i].Text, listView.Font).Width + 10;
            if (headerWidth > columns[i].Width)
            {
                columns[i].Width = headerWidth;
            }
        }
    }

    private void MachinesListView_SelectionChanged(object sender, EventArgs e)
    {
        OnMachineSelected();
    }

    /// <summary>
    /// Makes the selected machine current everywhere. It clears the link's busy flag, records in
    /// the tag whether the machine was empty, tells the link about the new machine, sets
    /// dbManager.CurrentPockerMachine, allows single-click note editing in an unlocked clearance,
    /// and loads notes and barcodes. With no selection the panels are blanked and editing stays
    /// off.
    /// </summary>
    private void OnMachineSelected()
    {
        try
        {
            DeviceCommunicator current = communicator;
            if (current != null)
            {
                current.BusyProcessingData = false;
            }
            machineNotesListView.CellEditActivation = ObjectListView.CellEditActivateMode.None;
            selectionButton.Enabled = true;
            PokerMachineOLVContainer machine = GetSelectedMachine();
            if (machine == null)
            {
                barcodesListView.ClearObjects();
                ShowEmptyBreakDown(machineNotesListView);
                machineSumTextBox.Text = StringLookup.db(-1592508848);
                selectionButton.Enabled = false;
                machineNotesListView.BackColor = Color.White;
                return;
            }
            // Empty means not counted, or a sum of 0 or less with no barcodes. For example,
            // counted with sum 0 and 3 barcodes is not empty, so a sorting counter will ask before
            // its next batch.
            bool wasEmpty = !machine.Counted || machine.Sum <= 0 && (machine.BarCodes == null || !(machine.BarCodes.Count > 0));
            (machine.PrimeObject.Tag as PokerMachineTag).WasEmptyBeforeSelection = wasEmpty;
            communicator?.SelectedPokerChanged(machine.PrimeObject);
            // Every later note, barcode or clear goes to this machine until the selection changes.
            dbManager.CurrentPockerMachine = machine.PrimeObject;
            if (dbManager.CurrentClearance != null && !dbManager.IsClearanceLocked())
            {
                machineNotesListView.CellEditActivation = ObjectListView.CellEditActivateMode.SingleClick;
            }
            machineNotesListView.BackColor = Color.WhiteSmoke;
            machineNotesListView.ClearObjects();
            barcodesListView.Enabled = true;
            RefreshMachineNotes();
            LoadBarcodes();
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592509291) + ex.Message);
        }
    }

    /// <summary>
    /// Placeholder rows for the 5, 10, 20, 50 and 100 denominations, all with count 0, shown when
    /// there is nothing to break down.
    /// </summary>
    private BreakDownCont[] CreateEmptyBreakDown()
    {
        return new List<BreakDownCont>
        {
            new BreakDownCont { Count = 0, Denomination = 5 },
            new BreakDownCont { Count = 0, Denomination = 10 },
            new BreakDownCont { Count = 0, Denomination = 20 },
            new BreakDownCont { Count = 0, Denomination = 50 },
            new BreakDownCont { Count = 0, Denomination = 100 }
        }.ToArray();
    }

    private void ShowEmptyBreakDown(ObjectListView listView)
    {
        listView.ClearObjects();
        listView.AddObjects(CreateEmptyBreakDown());
    }

    private void RefreshMachineNotes()
    {
        Invoke(new Action(RefreshMachineNotesOnUi));
    }

    private void RefreshTotals()
    {
        Invoke(new Action(RefreshTotalsOnUi));
    }

    /// <summary>
    /// Reads the selection through Invoke, so callers on any thread get the row. Null when nothing
    /// is selected or the row is not a PokerMachineOLVContainer.
    /// </summary>
    private PokerMachineOLVContainer GetSelectedMachine()
    {
        PokerMachineOLVContainer selected = null;
        Invoke(new Action(() =>
        {
            if (machinesListView.SelectedObject == null)
            {
                return;
            }
            selected = machinesListView.SelectedObject as PokerMachineOLVContainer;
        }));
        return selected;
    }

    /// <summary>
    /// Any row selection is undone at once, so the notes list acts only as a display and an edit
    /// surface.
    /// </summary>
    private void MachineNotesListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        if (e.IsSelected)
        {
            e.Item.Selected = false;
        }
    }

    private void TotalNotesListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        if (e.IsSelected)
        {
            e.Item.Selected = false;
        }
    }

    /// <summary>
    /// The name column is shown only if at least one machine has a non-empty name. With no objects
    /// the method returns, leaving the column as the caller set it.
    /// </summary>
    private void UpdateNameColumnVisibility()
    {
        if (machinesListView.Objects == null)
        {
            return;
        }
        bool hasNames = false;
        foreach (object row in machinesListView.Objects)
        {
            if (!string.IsNullOrEmpty(((PokerMachineOLVContainer)row).Name))
            {
                hasNames = true;
                break;
            }
        }
        machinesListView.AllColumns[2].IsVisible = hasNames;
    }

    /// <summary>
    /// Each machine gets a new PokerMachineTag, which holds the WasEmptyBeforeSelection flag used
    /// by ShouldAskBeforeCounting.
    /// </summary>
    private void AttachTags(Clearance clearance)
    {
        if (clearance != null && clearance.MachineConts != null)
        {
            clearance.MachineConts.ForEach(m => m.Tag = new PokerMachineTag());
        }
    }

    /// <summary>
    /// Creates and opens a new clearance. It is dated from the picker plus the current hours,
    /// numbered one past the highest serial (top 41 gives 42), and filled from the settings
    /// template. With variants it is stamped with expected values. It is then saved, made current,
    /// bookmarked and unlocked before being shown.
    /// </summary>
    private void CreateClearance()
    {
        try
        {
            DateTime date = datePicker.Value;
            date = DBEngine.Util.AddCurrHours(date);
            int serialNumber = dbManager.GetNextSerialNumber();
            List<MachineContainer> machines = settings.ClearenceTemplate.Select(item => new MachineContainer { MachineName = item.MachineName, MachineNumber = item.MachineNo }).ToList();
            Clearance clearance = dbManager.CreateClearance(date, serialNumber, operatorTextBox.Text, machines);
            AttachTags(clearance);
            if (settings.UseVariants)
            {
                clearance.IsUsedExpected = true;
                clearance.ExpectedValFile = settings.ExpectedValsFile;
                clearance.FormatFile = settings.ExpectedFormatFile;
                Dictionary<int, ExpectedValuesContainer> expected = LoadExpectedValues();
                if (expected != null)
                {
                    clearance.MachineConts.ForEach(m =>
                    {
                        // Expected cash and tickets are looked up by machine number. A machine
                        // with no entry keeps its values and triggers a warning in the log and
                        // status line.
                        if (expected.ContainsKey(m.PockerMachineNumber))
                        {
                            m.Expected = expected[m.PockerMachineNumber].ExpectedCash;
                            m.ExpectedTickets = expected[m.PockerMachineNumber].ExpectedTickets;
                            return;
                        }
                        string warning = StringLookup.db(-1592509973) + m.PockerMachineNumber.ToString() + StringLookup.db(-1592510012);
                        AddMessage(MessClass.Warning, warning);
                        ShowMessage(StringLookup.db(-1592509997) + warning, Color.Blue);
                    });
                }
                else
                {
                    AddMessage(MessClass.Error, StringLookup.db(-1592511537));
                    ShowMessage(StringLookup.db(-1592511707), Color.Red);
                    MessageBox.Show(string.Format(StringLookup.db(-1592511642), settings.ExpectedValsFile), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            dbManager.SaveClearance(clearance, true);
            dbManager.CurrentClearance = clearance;
            dbManager.BookMarkClearance(clearance);
            dbManager.SetClearanceUnLocked(clearance);
            dbManager.CurrentClearance.MachineConts.Select(m => OnePokerMachineContainerEx.BuildOVL(m)).ToList();
            dbManager.SaveClearance(clearance, true);
            LoadBookmarkedClearance();
            RefreshTotals();
            UpdateCountedLabel();
            machineSumTextBox.Text = StringLookup.db(-1592508848);
            machineNotesListView.BackColor = Color.White;
            resetMachineButton.Enabled = true;
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592509997) + ex.Message);
            ShowMessage(StringLookup.db(-1592509997) + ex.Message, Color.Red);
        }
    }

    private bool IsClearanceLocked()
    {
        return dbManager.IsClearanceLocked();
    }

    /// <summary>
    /// Reloads with sorting suppressed, so the list returns to the stored order; used by the
    /// restore-order button.
    /// </summary>
    private void ReloadClearance()
    {
        reloadingClearance = true;
        LoadBookmarkedClearance();
        reloadingClearance = false;
    }

    private void SelectionButton_Click(object sender, EventArgs e)
    {
    }

    private void OnPrintPage(object sender, PrintPageEventArgs e)
    {
        PrintCurrentPage(sender, e);
    }

    /// <summary>
    /// A new ClearancePrinter is built for every PrintPage event and given the current page index;
    /// the index then advances for the next event.
    /// </summary>
    private void PrintCurrentPage(object sender, PrintPageEventArgs e)
    {
        new ClearancePrinter(dbManager.CurrentClearance, settings) { pageNumber = printPageNumber }.PrintPage(sender, e);
        printPageNumber++;
    }

    /// <summary>
    /// Exports the current clearance; a copy is saved when barcodes are in use, and the report type
    /// follows the configured machine software.
    /// </summary>
    private void ExportButton_Click(object sender, EventArgs e)
    {
        ClearanceTransfer transfer = new ClearanceTransfer(machinesListView, dbManager);
        transfer.SetSaveCopy(settings.UseBarcode);
        transfer.SetReportType(settings.PokerMachineSoftware);
        transfer.ExportFile();
    }

    private void DeleteClearanceButton_Click(object sender, EventArgs e)
    {
        // Only Yes goes ahead; No and Cancel both leave the clearance untouched.
        if (MessageBox.Show(StringLookup.db(-1592511789), StringLookup.db(-1592511949), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        {
            return;
        }
        try
        {
            dbManager.DeleteClearances(new Clearance[] { dbManager.CurrentClearance });
            // With no current clearance or machine, the refreshes below redraw every panel empty
            // and disable export, print and delete.
            dbManager.CurrentClearance = null;
            dbManager.CurrentPockerMachine = null;
            machinesListView.ClearObjects();
            clearanceLabel.Text = string.Empty;
            UpdateDeleteButton();
            UpdateClearanceButtons();
            RefreshMachineNotes();
            RefreshTotals();
            UpdateCountedLabel();
            LoadBarcodes();
        }
        catch (Exception ex)
        {
            ShowMessage(StringLookup.db(-1592511996) + ex.Message, Color.Red);
            AddMessage(MessClass.Error, StringLookup.db(-1592511996) + ex.Message);
        }
    }

    private void BlinkTimer_Tick(object sender, EventArgs e)
    {
        blinkTimer.Stop();
        machinesListView.Refresh();
    }

    /// <summary>
    /// Tries the barcode's image file under the name built with true and falls back to the name
    /// built with false when that file does not exist. Returns null when no barcode is selected.
    /// </summary>
    private string GetSelectedBarcodeImagePath()
    {
        BarcodeContainer barcode = barcodesListView.SelectedObject as BarcodeContainer;
        if (barcode == null)
        {
            return null;
        }
        string path = machineFactory.GenerateFileName(barcode.BarCode, true);
        if (!File.Exists(path))
        {
            path = machineFactory.GenerateFileName(barcode.BarCode, false);
        }
        return path;
    }

    /// <summary>
    /// Adds a hand-typed barcode for the selected machine. Nothing happens without a selection or
    /// in a locked clearance. Every machine row is then recomputed before the panels are refreshed.
    /// </summary>
    public void AddBarcode()
    {
        if (IsClearanceLocked())
        {
            ShowMessage(StringLookup.db(-1592508505), Color.Blue);
            return;
        }
        CardNumberDialog dialog = new CardNumberDialog();
        if (GetSelectedMachine() == null)
        {
            return;
        }
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            BarcodeContainer barcode = new BarcodeContainer { BarCode = dialog.GetEnteredNumber() };
            dbManager.AddBarcodesBulk(new BarcodeContainer[] { barcode });
            UpdateAllMachines();
            LoadBarcodes();
            RefreshMachineNotes();
            RefreshTotals();
            UpdateCountedLabel();
        }
    }

    private void AddBarcodeMenuItem_Click(object sender, EventArgs e)
    {
        AddBarcode();
    }

    private void BarcodesListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        string path = GetSelectedBarcodeImagePath();
        // File.Exists returns false for null, so a double-click with no barcode selected also
        // shows the not-found message.
        if (!File.Exists(path))
        {
            MessageBox.Show(StringLookup.db(-1592511975) + path + StringLookup.db(-1592511894), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }
        MainForm viewer = new MainForm();
        viewer.LoadImageFile(path);
        viewer.ShowDialog();
    }

    /// <summary>
    /// Every machine row recomputes its values, since a barcode change can affect totals and counts
    /// across the list.
    /// </summary>
    private void UpdateAllMachines()
    {
        machinesListView.Objects.Cast<PokerMachineOLVContainer>().ToList().ForEach(m => m.Update(null));
    }

    /// <summary>
    /// The barcode is removed from the view and then from the database, and the header count is
    /// taken from the rows left in the view. Refused in a locked clearance.
    /// </summary>
    private void DeleteBarcodeMenuItem_Click(object sender, EventArgs e)
    {
        if (IsClearanceLocked())
        {
            ShowMessage(StringLookup.db(-1592508505), Color.Blue);
            return;
        }
        if (barcodesListView.SelectedObject == null)
        {
            return;
        }
        BarcodeContainer barcode = barcodesListView.SelectedObject as BarcodeContainer;
        barcodesListView.RemoveObject(barcode);
        dbManager.DeleteBarcodesBulk(new BarcodeContainer[] { barcode });
        UpdateBarcodeHeader(barcodesListView.GetItemCount());
        UpdateAllMachines();
        RefreshMachineNotes();
        RefreshTotals();
        UpdateCountedLabel();
    }

    /// <summary>
    /// Licence check on first show. A registered licence with no days left, or no licence at all,
    /// opens the registration dialog. The licence is then applied, image saving is turned off if
    /// not allowed, a restart notice follows a forced registration, and the workspace is built
    /// last.
    /// </summary>
    private void MainForm2_Shown(object sender, EventArgs e)
    {
        ShowInfo(StringLookup.db(-1592511881), Color.Blue);
        authCont = AbacusRegistrationForm.LoadXml();
        bool mustRegister = false;
        // A licence that does not load (null) counts as none, as in ApplyRegistration.
        if (authCont != null && authCont.IsRegistered)
        {
            mustRegister = CheckDaysLeft(authCont, mustRegister);
        }
        else
        {
            mustRegister = true;
            // Without a licence the Tools menu, which holds settings and clearance management, is
            // hidden.
            toolsMenuItem.Visible = false;
        }
        if (mustRegister)
        {
            AbacusRegistrationForm registrationForm = new AbacusRegistrationForm();
            registrationForm.ShowDialog();
        }
        ApplyRegistration();
        if (authCont == null || !authCont.AllowImageSaving)
        {
            settings.TicketSaveImages = false;
        }
        if (mustRegister)
        {
            ShowRestartNotice();
        }
        InitializeWorkspace();
    }

    private void ShowRestartNotice()
    {
        MessageBox.Show(StringLookup.db(-1592511927), StringLookup.db(-1592508637), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }

    /// <summary>
    /// Returns true when the licence has 0 days left, and otherwise returns the value passed in.
    /// Fewer than 10 days shows a red countdown, for example 7 days; 10 or more blanks the licence
    /// line.
    /// </summary>
    private bool CheckDaysLeft(AuthCont auth, bool expired)
    {
        if (auth.DaysLeft == 0)
        {
            ShowLicenseInfo(StringLookup.db(-1592512094), Color.Red);
            expired = true;
        }
        else if (auth.DaysLeft < 10)
        {
            ShowLicenseInfo(StringLookup.db(-1592512119) + auth.DaysLeft.ToString() + StringLookup.db(-1592512024), Color.Red);
        }
        else
        {
            ShowLicenseInfo(string.Empty, Color.Red);
        }
        return expired;
    }

    /// <summary>
    /// Percent is elapsed time over planned time: 1.5 s of a 3 s run gives 50. Above 100 it is
    /// clamped to 100 and the timer stops.
    /// </summary>
    private void ProgressTimer_Tick(object sender, EventArgs e)
    {
        TimeSpan elapsed = DateTime.Now - progressStart;
        double percent = elapsed.TotalMilliseconds / progressDuration.TotalMilliseconds * 100d;
        if (percent > 100d)
        {
            percent = 100d;
            progressTimer.Stop();
        }
        progressBar.Value = (int)percent;
    }

    /// <summary>
    /// Plays a sound and empties the search box; clearingSearch keeps the text-changed handler from
    /// deselecting the machine.
    /// </summary>
    private void ResetSearch()
    {
        SBSoundPlayer.PlaySound();
        clearingSearch = true;
        Invoke(new Action(ClearSearchText));
        clearingSearch = false;
    }

    private void MachinesListView_CellEditStarting(object sender, CellEditEventArgs e)
    {
    }

    private void MachinesListView_CellClick(object sender, CellClickEventArgs e)
    {
    }

    /// <summary>
    /// Colours the expected and difference cells. int.MinValue means no expected value: the
    /// expected cell shows a marker on lavender and the difference cell is blank. An expected value
    /// above 100000 is flagged in red. Otherwise a difference of 0 keeps the pink background, a
    /// negative one is red and a positive one green, for example -50 red and 50 green.
    /// </summary>
    private void MachinesListView_FormatCell(object sender, FormatCellEventArgs e)
    {
        try
        {
            PokerMachineOLVContainer machine = e.Item.RowObject as PokerMachineOLVContainer;
            Color expectedBackColor = Color.Lavender;
            if (e.Column.AspectName == StringLookup.db(-1592509638) && machine.PrimeObject.Expected == int.MinValue)
            {
                e.SubItem.Text = StringLookup.db(-1592512004);
                e.SubItem.BackColor = expectedBackColor;
                return;
            }
            if (e.Column.AspectName == StringLookup.db(-1592509683))
            {
                e.SubItem.BackColor = Color.FromArgb(255, 234, 245);
                if (machine.PrimeObject.Expected == int.MinValue)
                {
                    e.SubItem.Text = string.Empty;
                    return;
                }
                if (machine.Expected > 100000)
                {
                    e.SubItem.Text = StringLookup.db(-1592512050);
                    e.SubItem.BackColor = Color.Red;
                    e.SubItem.ForeColor = Color.White;
                    return;
                }
                // The cash difference is coloured only after notes have been counted for the
                // machine.
                if (!machine.NotesCounted)
                {
                    return;
                }
                if (machine.Difference == 0)
                {
                    return;
                }
                if (machine.Difference < 0)
                {
                    e.SubItem.BackColor = Color.Red;
                    e.SubItem.ForeColor = Color.White;
                }
                else
                {
                    e.SubItem.BackColor = Color.Green;
                    e.SubItem.ForeColor = Color.White;
                }
            }
            // Same rules for the ticket difference, which is coloured only once the machine has at
            // least one barcode.
            if (e.Column.AspectName == StringLookup.db(-1592512036))
            {
                e.SubItem.BackColor = Color.FromArgb(255, 234, 245);
                if (machine.PrimeObject.ExpectedTickets == int.MinValue)
                {
                    e.SubItem.Text = string.Empty;
                    return;
                }
                if (machine.ExpectedTickets > 100000)
                {
                    e.SubItem.Text = StringLookup.db(-1592512050);
                    e.SubItem.BackColor = Color.Red;
                    e.SubItem.ForeColor = Color.White;
                    return;
                }
                if (machine.BarCodes == null)
                {
                    return;
                }
                if (machine.BarCodes.Count == 0)
                {
                    return;
                }
                if (machine.TicketDifference == 0)
                {
                    return;
                }
                if (machine.TicketDifference < 0)
                {
                    e.SubItem.BackColor = Color.Red;
                    e.SubItem.ForeColor = Color.White;
                }
                else
                {
                    e.SubItem.BackColor = Color.Green;
                    e.SubItem.ForeColor = Color.White;
                }
            }
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592512217) + ex.Message + StringLookup.db(-1592508899) + ex.StackTrace);
        }
    }

    private void MachinesListView_KeyPress(object sender, KeyPressEventArgs e)
    {
    }

    /// <summary>
    /// Rebuilt after the rows are rebuilt or sorted so the IDs map to the rows as they are now
    /// ordered.
    /// </summary>
    private void BuildItemIndex()
    {
        itemsById.Clear();
        foreach (OLVListItem item in machinesListView.Items)
        {
            PokerMachineOLVContainer machine = item.RowObject as PokerMachineOLVContainer;
            itemsById.Add(machine.ID, item);
        }
    }

    private OLVListItem FindItem(int id)
    {
        if (itemsById.ContainsKey(id))
        {
            return itemsById[id];
        }
        return null;
    }

    /// <summary>
    /// Parses the box as a machine ID. A match scrolls that row to the top, selects it and triggers
    /// a redraw through blinkTimer. Text that is not a number ("12a" or empty) makes int.Parse
    /// throw, and that, like an unknown ID, clears the selection.
    /// </summary>
    private void SearchTextBox_TextChanged(object sender, EventArgs e)
    {
        bool found = false;
        try
        {
            if (clearingSearch)
            {
                return;
            }
            int id = int.Parse(searchTextBox.Text);
            OLVListItem item = FindItem(id);
            if (item != null)
            {
                found = true;
                machinesListView.TopItem = item;
                item.Selected = true;
                blinkTimer.Start();
            }
        }
        catch (Exception)
        {
        }
        if (!found)
        {
            machinesListView.SelectedIndex = -1;
            machinesListView.Refresh();
        }
    }

    /// <summary>
    /// One-shot timer: it only stops itself.
    /// </summary>
    private void SearchTimer_Tick(object sender, EventArgs e)
    {
        searchTimer.Stop();
    }

    private void ResetMachineButton_Click(object sender, EventArgs e)
    {
        ResetSelectedMachine();
    }

    /// <summary>
    /// Clears the selected machine's notes and barcodes. Refused for a locked clearance or with no
    /// selection. A counted machine with a positive sum or any barcode needs a Yes first. After
    /// clearing, the panels and search are reset, and autoscroll may move on when expected values
    /// are used.
    /// </summary>
    public void ResetSelectedMachine()
    {
        if (IsClearanceLocked())
        {
            ShowMessage(StringLookup.db(-1592508505), Color.Blue);
            return;
        }
        PokerMachineOLVContainer machine = GetSelectedMachine();
        try
        {
            if (machine == null)
            {
                AddMessage(MessClass.Error, StringLookup.db(-1592512207));
                ShowMessage(StringLookup.db(-1592512156), Color.Red);
                return;
            }
            if (machine.Counted)
            {
                if (machine.Sum > 0 || machine.BarCodes != null && machine.BarCodes.Count > 0)
                {
                    if (MessageBox.Show(StringLookup.db(-1592512183) + machine.ID.ToString() + StringLookup.db(-1592512350), StringLookup.db(-1592508637), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        return;
                    }
                }
            }
            ClearNotesAndBarcodes();
            LoadBarcodes();
            RefreshMachineNotes();
            RefreshTotals();
            UpdateCountedLabel();
            ResetSearch();
            machine.Update(null);
            if (settings.UseVariants || settings.UseExpectedTicket)
            {
                if (settings.Autoscroll)
                {
                    SelectNextMachineIfBalanced(machine);
                }
            }
        }
        finally
        {
            try
            {
                machine.Update(null);
            }
            catch (Exception ex)
            {
                AddMessage(MessClass.Error, StringLookup.db(-1592512326) + ex.Message);
            }
        }
    }

    private void ClearNotes()
    {
        dbManager.ClearNotes();
    }

    private void ClearNotesAndBarcodes()
    {
        dbManager.ClearNotesAndBarcodes(true);
    }

    /// <summary>
    /// Opens the link label's own text through the shell.
    /// </summary>
    private void LinkStatusLabel_Click(object sender, EventArgs e)
    {
        Process.Start(StringLookup.db(-1592512369));
    }

    /// <summary>
    /// Cancels sorting during a reload. A click on column 0 installs a custom sorter that orders
    /// rows with CountedSortComparer; any other column uses the list's default sorting. Any sort
    /// enables the restore-order button.
    /// </summary>
    private void MachinesListView_BeforeSorting(object sender, BeforeSortingEventArgs e)
    {
        if (reloadingClearance)
        {
            e.Handled = true;
            return;
        }
        if (e.ColumnToSort == null)
        {
            return;
        }
        restoreOrderButton.Enabled = true;
        if (e.ColumnToSort.Index == 0)
        {
            machinesListView.CustomSorter = (column, order) =>
            {
                if (column.Index == 0)
                {
                    machinesListView.ListViewItemSorter = new CountedSortComparer(order);
                }
            };
            return;
        }
        machinesListView.CustomSorter = null;
    }

    private void RestoreOrderButton_Click(object sender, EventArgs e)
    {
        ReloadClearance();
    }

    /// <summary>
    /// The row order has changed, so the ID-to-row map is rebuilt.
    /// </summary>
    private void MachinesListView_AfterSorting(object sender, AfterSortingEventArgs e)
    {
        BuildItemIndex();
    }

    /// <summary>
    /// Writes an edited note count back. The edited denomination's count is replaced in the rows on
    /// screen, the rows become NoteContainers, are passed through PutNotesInDenominationBoxes and
    /// Total, and are saved. For example, changing the 20 row from 3 to 5 saves 5 twenty-notes with
    /// the other rows unchanged. Ignored when no machine is selected or the edit is cancelled.
    /// </summary>
    private void MachineNotesListView_CellEditFinishing(object sender, CellEditEventArgs e)
    {
        PokerMachineOLVContainer machine = GetSelectedMachine();
        if (machine == null || e.Cancel)
        {
            return;
        }
        BreakDownCont edited = e.RowObject as BreakDownCont;
        int newCount = (int)e.NewValue;
        List<BreakDownCont> rows = machineNotesListView.Objects.Cast<BreakDownCont>().ToList();
        rows.Where(row => row.Denomination == edited.Denomination).FirstOrDefault().Count = newCount;
        List<NoteContainer> notes = DBEngine.Util.PutNotesInDenominationBoxes(rows.Select(row => new NoteContainer { Denomination = row.Denomination, Count = row.Count }).ToList());
        DBEngine.Util.Total(notes);
        dbManager.UpdateNotes(notes.ToArray());
        machine.Update(null);
        RefreshMachineNotes();
        UpdateCountedLabel();
        RefreshTotals();
        UpdateCountedLabel();
    }

    /// <summary>
    /// Re-registration from the Help menu always ends with the restart notice.
    /// </summary>
    private void RegistrationMenuItem_Click(object sender, EventArgs e)
    {
        AbacusRegistrationForm registrationForm = new AbacusRegistrationForm(true);
        registrationForm.ShowDialog();
        ApplyRegistration();
        ShowRestartNotice();
    }

    /// <summary>
    /// Re-reads the licence, and its machine type overrides the stored setting. An expired licence,
    /// or an unregistered copy with 0 or -1 uses left, disables the main panel and toolbar and
    /// returns before the type label is updated. A registered licence shows the Tools menu and the
    /// days-left line and may turn off image saving.
    /// </summary>
    private void ApplyRegistration()
    {
        authCont = AbacusRegistrationForm.LoadXml();
        if (authCont != null)
        {
            settings._Machine = authCont.machineType;
        }
        if (authCont != null && authCont.IsRegistered && authCont.DaysLeft == 0)
        {
            gradientPanel.Enabled = false;
            toolStrip.Enabled = false;
            return;
        }
        if (authCont == null || !authCont.IsRegistered)
        {
            int usesLeft = AbacusRegistrationForm.GetUsesLeft();
            if (usesLeft == 0 || usesLeft == -1)
            {
                gradientPanel.Enabled = false;
                toolStrip.Enabled = false;
                return;
            }
        }
        else
        {
            toolsMenuItem.Visible = true;
            CheckDaysLeft(authCont, false);
            if (!authCont.AllowImageSaving)
            {
                settings.TicketSaveImages = false;
            }
        }
        ShowMachineType(settings._Machine);
    }

    private void SetConnectionText(string text)
    {
        Invoke(new Action(() => connectionLabel.Text = text));
    }

    /// <summary>
    /// Feeds a fixed batch through the normal path: 41 × 50 + 1 × 20 + 1 × 5 = 2075.
    /// </summary>
    private void SimulateButton_Click(object sender, EventArgs e)
    {
        DenominationContainer denomination = new DenominationContainer();
        denomination.Denomination = 50;
        denomination.NotesCount = 41;
        ToTalContainer totals = new ToTalContainer();
        totals.Notes = new List<DenominationContainer>();
        totals.Notes.Add(denomination);
        denomination = new DenominationContainer();
        denomination.Denomination = 20;
        denomination.NotesCount = 1;
        totals.Notes.Add(denomination);
        denomination = new DenominationContainer();
        denomination.Denomination = 5;
        denomination.NotesCount = 1;
        totals.Notes.Add(denomination);
        OnTotalsReceived(totals);
    }

    /// <summary>
    /// Same 2075 batch plus ten random barcodes, each with a simulated image written through the
    /// factory.
    /// </summary>
    private void SimulateBarcodesButton_Click(object sender, EventArgs e)
    {
        DenominationContainer denomination = new DenominationContainer();
        denomination.Denomination = 50;
        denomination.NotesCount = 41;
        ToTalContainer totals = new ToTalContainer();
        totals.Notes = new List<DenominationContainer>();
        totals.Notes.Add(denomination);
        denomination = new DenominationContainer();
        denomination.Denomination = 20;
        denomination.NotesCount = 1;
        totals.Notes.Add(denomination);
        denomination = new DenominationContainer();
        denomination.Denomination = 5;
        denomination.NotesCount = 1;
        totals.Notes.Add(denomination);
        totals.BarCodes = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            int code = random.Next();
            totals.BarCodes.Add(code.ToString());
            machineFactory.SimulateImageWriting(StringLookup.db(-1592512273), code);
        }
        OnTotalsReceived(totals);
    }

    /// <summary>
    /// Every 500 ms: once no stacker report has arrived for more than 2 seconds, both stacker
    /// labels are hidden.
    /// </summary>
    private void StackerTimer_Tick(object sender, EventArgs e)
    {
        if ((DateTime.Now - lastStackerUpdate).TotalSeconds > 2d)
        {
            if (stacker2Label.Visible || stacker1Label.Visible)
            {
                stacker1Label.Visible = false;
                stacker2Label.Visible = false;
            }
        }
    }

    private void MachinesListView_SelectedIndexChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The cast keeps the numeric value, so it depends on MessageLevel and MessClass using the same
    /// numbers for the same levels.
    /// </summary>
    public void SendAsync(MessageLevel level, string message)
    {
        AddMessage((MessClass)level, message);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out all controls and wires their events. The machine list's columns are
    /// ordered icon, number, name and so on, which is why index 0 is the counted-sort column and
    /// index 2 the name column elsewhere. Load shows the splash modally and then runs LoadStartup;
    /// Shown runs MainForm2_Shown.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm2));
        HeaderStateStyle headerHotStyle = new HeaderStateStyle();
        HeaderStateStyle headerNormalStyle = new HeaderStateStyle();
        HeaderStateStyle headerPressedStyle = new HeaderStateStyle();
        HeaderStateStyle headerHotStyle2 = new HeaderStateStyle();
        HeaderStateStyle headerNormalStyle2 = new HeaderStateStyle();
        HeaderStateStyle headerPressedStyle2 = new HeaderStateStyle();
        HeaderStateStyle headerHotStyle3 = new HeaderStateStyle();
        HeaderStateStyle headerNormalStyle3 = new HeaderStateStyle();
        HeaderStateStyle headerPressedStyle3 = new HeaderStateStyle();
        menuStrip = new MenuStrip();
        fileMenuItem = new ToolStripMenuItem();
        exitMenuItem = new ToolStripMenuItem();
        toolsMenuItem = new ToolStripMenuItem();
        settingsMenuItem = new ToolStripMenuItem();
        clearancesMenuItem = new ToolStripMenuItem();
        helpMenuItem = new ToolStripMenuItem();
        aboutMenuItem = new ToolStripMenuItem();
        registrationMenuItem = new ToolStripMenuItem();
        toolStrip = new ToolStrip();
        importButton = new ToolStripButton();
        exportButton = new ToolStripButton();
        printButton = new ToolStripButton();
        newClearanceButton = new ToolStripButton();
        deleteClearanceButton = new ToolStripButton();
        reserveButton = new ToolStripButton();
        resetMachineButton = new ToolStripButton();
        selectionButton = new ToolStripButton();
        restoreOrderButton = new ToolStripButton();
        simulateButton = new ToolStripButton();
        simulateBarcodesButton = new ToolStripButton();
        statusStrip = new StatusStrip();
        portCaptionLabel = new ToolStripStatusLabel();
        portLabel = new ToolStripStatusLabel();
        progressBar = new ToolStripProgressBar();
        infoCaptionLabel = new ToolStripStatusLabel();
        infoLabel = new ToolStripStatusLabel();
        linkStatusLabel = new ToolStripStatusLabel();
        spacerStatusLabel = new ToolStripStatusLabel();
        connectionCaptionLabel = new ToolStripStatusLabel();
        connectionLabel = new ToolStripStatusLabel();
        machineCaptionLabel = new ToolStripStatusLabel();
        machineTypeLabel = new ToolStripStatusLabel();
        extraStatusLabel = new ToolStripStatusLabel();
        barcodesContextMenu = new ContextMenuStrip(components);
        deleteBarcodeMenuItem = new ToolStripMenuItem();
        addBarcodeMenuItem = new ToolStripMenuItem();
        headerFormatStyle = new HeaderFormatStyle();
        hotItemStyle = new HotItemStyle();
        imageList = new ImageList(components);
        blinkTimer = new Timer(components);
        printDialog = new PrintDialog();
        printPreviewDialog = new PrintPreviewDialog();
        spareContextMenu = new ContextMenuStrip(components);
        progressTimer = new Timer(components);
        idleTimer = new Timer(components);
        realTimeLog = new RTLog();
        logSplitter = new UserSplitter();
        toolTip = new ToolTip(components);
        countedLabel = new Label();
        searchTextBox = new TextBox();
        machineSumTextBox = new TextBox();
        datePicker = new DateTimePicker();
        totalSumTextBox = new TextBox();
        clearanceLabel = new Label();
        searchTimer = new Timer(components);
        headerFormatStyle2 = new HeaderFormatStyle();
        headerFormatStyle3 = new HeaderFormatStyle();
        barcodeToolTip = new ToolTip(components);
        licenseInfoLabel = new Label();
        gradientPanel = new GradientPanel();
        stacker2Label = new Label();
        stacker1Label = new Label();
        logoPictureBox = new PictureBox();
        messagePanel = new Panel();
        messageLabel = new Label();
        grouper = new Grouper();
        searchLabel = new Label();
        barcodesListView = new ObjectListView();
        barcodeColumn = new OLVColumn();
        machineNotesLabel = new Label();
        machineSumLabel = new Label();
        machineNotesListView = new ObjectListView();
        denominationColumn = new OLVColumn();
        countColumn = new OLVColumn();
        sumColumn = new OLVColumn();
        dateLabel = new Label();
        machinesLabel = new Label();
        machinesListView = new ObjectListView();
        iconColumn = new OLVColumn();
        machineNumberColumn = new OLVColumn();
        machineNameColumn = new OLVColumn();
        machineSumColumn = new OLVColumn();
        expectedColumn = new OLVColumn();
        differenceColumn = new OLVColumn();
        ticketsColumn = new OLVColumn();
        expectedTicketsColumn = new OLVColumn();
        ticketDifferenceColumn = new OLVColumn();
        operatorTextBox = new TextBox();
        operatorLabel = new Label();
        totalNotesListView = new ObjectListView();
        totalDenominationColumn = new OLVColumn();
        totalCountColumn = new OLVColumn();
        totalSumColumn = new OLVColumn();
        totalSumLabel = new Label();
        totalTicketsTextBox = new TextBox();
        totalNotesLabel = new Label();
        totalTicketsLabel = new Label();
        sloganLabel = new Label();
        stackerTimer = new Timer(components);
        menuStrip.SuspendLayout();
        toolStrip.SuspendLayout();
        statusStrip.SuspendLayout();
        barcodesContextMenu.SuspendLayout();
        gradientPanel.SuspendLayout();
        ((ISupportInitialize)logoPictureBox).BeginInit();
        messagePanel.SuspendLayout();
        grouper.SuspendLayout();
        ((ISupportInitialize)barcodesListView).BeginInit();
        ((ISupportInitialize)machineNotesListView).BeginInit();
        ((ISupportInitialize)machinesListView).BeginInit();
        ((ISupportInitialize)totalNotesListView).BeginInit();
        SuspendLayout();

        menuStrip.Items.AddRange(new ToolStripItem[] { fileMenuItem, toolsMenuItem, helpMenuItem });
        menuStrip.Location = new Point(0, 0);
        menuStrip.Name = StringLookup.db(-1592512455);
        menuStrip.Size = new Size(999, 24);
        menuStrip.TabIndex = 0;
        menuStrip.Text = StringLookup.db(-1592512455);

        fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { exitMenuItem });
        fileMenuItem.Name = StringLookup.db(-1592512506);
        fileMenuItem.Size = new Size(37, 20);
        fileMenuItem.Text = StringLookup.db(-1592512406);

        exitMenuItem.Name = StringLookup.db(-1592512415);
        exitMenuItem.Size = new Size(93, 22);
        exitMenuItem.Text = StringLookup.db(-1592512443);
        exitMenuItem.Click += (sender, e) => Close();

        toolsMenuItem.DropDownItems.AddRange(new ToolStripItem[] { settingsMenuItem, clearancesMenuItem });
        toolsMenuItem.Name = StringLookup.db(-1592512424);
        toolsMenuItem.Size = new Size(46, 20);
        toolsMenuItem.Text = StringLookup.db(-1592510531);

        settingsMenuItem.Name = StringLookup.db(-1592510543);
        settingsMenuItem.Size = new Size(176, 22);
        settingsMenuItem.Text = StringLookup.db(-1592510575);
        settingsMenuItem.Click += SettingsMenuItem_Click;

        clearancesMenuItem.Name = StringLookup.db(-1592510496);
        clearancesMenuItem.Size = new Size(176, 22);
        clearancesMenuItem.Text = StringLookup.db(-1592510504);
        clearancesMenuItem.Click += (sender, e) =>
        {
            new ClearancesManager(this, dbManager, this).Manage();
            LoadBookmarkedClearance();
        };

        helpMenuItem.DropDownItems.AddRange(new ToolStripItem[] { aboutMenuItem, registrationMenuItem });
        helpMenuItem.Name = StringLookup.db(-1592510688);
        helpMenuItem.Size = new Size(44, 20);
        helpMenuItem.Text = StringLookup.db(-1592510716);

        aboutMenuItem.Name = StringLookup.db(-1592510693);
        aboutMenuItem.Size = new Size(137, 22);
        aboutMenuItem.Text = StringLookup.db(-1592510596);
        aboutMenuItem.Click += (sender, e) => new AboutForm().ShowDialog();

        registrationMenuItem.Name = StringLookup.db(-1592510608);
        registrationMenuItem.Size = new Size(137, 22);
        registrationMenuItem.Text = StringLookup.db(-1592510222);
        registrationMenuItem.Click += RegistrationMenuItem_Click;

        toolStrip.BackColor = Color.Silver;
        toolStrip.ImageScalingSize = new Size(24, 24);
        toolStrip.Items.AddRange(new ToolStripItem[] { importButton, exportButton, printButton, newClearanceButton, deleteClearanceButton, reserveButton, resetMachineButton, selectionButton, restoreOrderButton, simulateButton, simulateBarcodesButton });
        toolStrip.Location = new Point(0, 24);
        toolStrip.Name = StringLookup.db(-1592510804);
        toolStrip.Size = new Size(999, 31);
        toolStrip.TabIndex = 15;
        toolStrip.Text = StringLookup.db(-1592510804);

        importButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        importButton.Enabled = false;
        importButton.Image = ImageResources.GetImportBitmap();
        importButton.ImageTransparentColor = Color.Magenta;
        importButton.Name = StringLookup.db(-1592510787);
        importButton.Size = new Size(28, 28);
        importButton.Text = StringLookup.db(-1592510818);
        importButton.Visible = false;
        importButton.Click += (sender, e) =>
        {
            ClearanceTransfer transfer = new ClearanceTransfer(machinesListView, dbManager);
            transfer.SetReportType(settings.PokerMachineSoftware);
            transfer.ImportFile();
        };

        exportButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        exportButton.Enabled = false;
        exportButton.Image = ImageResources.GetExportBitmap();
        exportButton.ImageTransparentColor = Color.Magenta;
        exportButton.Margin = new Padding(5, 1, 0, 2);
        exportButton.Name = StringLookup.db(-1592510829);
        exportButton.Size = new Size(28, 28);
        exportButton.Text = StringLookup.db(-1592510732);
        exportButton.Click += ExportButton_Click;

        printButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        printButton.Enabled = false;
        printButton.Image = ImageResources.GetPrintBitmap();
        printButton.ImageTransparentColor = Color.Magenta;
        printButton.Margin = new Padding(5, 1, 0, 2);
        printButton.Name = StringLookup.db(-1592510753);
        printButton.Size = new Size(28, 28);
        printButton.Text = StringLookup.db(-1592510941);
        printButton.Click += PrintButton_Click;

        newClearanceButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        newClearanceButton.Image = ImageResources.GetNewClearanceBitmap();
        newClearanceButton.ImageTransparentColor = Color.Magenta;
        newClearanceButton.Margin = new Padding(5, 1, 0, 2);
        newClearanceButton.Name = StringLookup.db(-1592510921);
        newClearanceButton.Size = new Size(28, 28);
        newClearanceButton.Text = StringLookup.db(-1592510947);
        newClearanceButton.Click += NewClearanceButton_Click;

        deleteClearanceButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        deleteClearanceButton.Enabled = false;
        deleteClearanceButton.Image = ImageResources.GetDeleteClearanceBitmap();
        deleteClearanceButton.ImageTransparentColor = Color.Magenta;
        deleteClearanceButton.Margin = new Padding(5, 1, 0, 2);
        deleteClearanceButton.Name = StringLookup.db(-1592510871);
        deleteClearanceButton.Size = new Size(28, 28);
        deleteClearanceButton.Text = StringLookup.db(-1592510907);
        deleteClearanceButton.Click += DeleteClearanceButton_Click;

        reserveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        reserveButton.Enabled = false;
        reserveButton.Image = ImageResources.GetReserveBitmap();
        reserveButton.ImageTransparentColor = Color.Magenta;
        reserveButton.Margin = new Padding(5, 1, 0, 2);
        reserveButton.Name = StringLookup.db(-1592511060);
        reserveButton.Size = new Size(28, 28);
        reserveButton.Text = StringLookup.db(-1592511056);
        reserveButton.Visible = false;

        resetMachineButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        resetMachineButton.Enabled = false;
        resetMachineButton.Image = ImageResources.GetResetMachineBitmap();
        resetMachineButton.ImageTransparentColor = Color.Magenta;
        resetMachineButton.Margin = new Padding(5, 1, 0, 2);
        resetMachineButton.Name = StringLookup.db(-1592511076);
        resetMachineButton.Size = new Size(28, 28);
        resetMachineButton.Text = StringLookup.db(-1592511005);
        resetMachineButton.Click += ResetMachineButton_Click;

        selectionButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        selectionButton.Enabled = false;
        selectionButton.Image = ImageResources.GetSelectionBitmap();
        selectionButton.ImageTransparentColor = Color.Magenta;
        selectionButton.Margin = new Padding(25, 1, 0, 2);
        selectionButton.Name = StringLookup.db(-1592511018);
        selectionButton.Size = new Size(28, 28);
        selectionButton.Text = StringLookup.db(-1592511174);
        selectionButton.Visible = false;
        selectionButton.Click += SelectionButton_Click;

        restoreOrderButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
        restoreOrderButton.Enabled = false;
        restoreOrderButton.Image = ImageResources.GetRestoreOrderBitmap();
        restoreOrderButton.ImageTransparentColor = Color.Magenta;
        restoreOrderButton.Margin = new Padding(10, 1, 0, 2);
        restoreOrderButton.Name = StringLookup.db(-1592511201);
        restoreOrderButton.Size = new Size(28, 28);
        restoreOrderButton.Text = StringLookup.db(-1592511109);
        restoreOrderButton.Click += RestoreOrderButton_Click;

        simulateButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        simulateButton.Image = (Image)resources.GetObject(StringLookup.db(-1592511140));
        simulateButton.ImageTransparentColor = Color.Magenta;
        simulateButton.Margin = new Padding(20, 1, 0, 2);
        simulateButton.Name = StringLookup.db(-1592511299);
        simulateButton.Size = new Size(31, 28);
        simulateButton.Text = StringLookup.db(-1592511360);
        simulateButton.Click += SimulateButton_Click;

        simulateBarcodesButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        simulateBarcodesButton.Image = (Image)resources.GetObject(StringLookup.db(-1592511337));
        simulateBarcodesButton.ImageTransparentColor = Color.Magenta;
        simulateBarcodesButton.Name = StringLookup.db(-1592511283);
        simulateBarcodesButton.Size = new Size(81, 28);
        simulateBarcodesButton.Text = StringLookup.db(-1592511447);
        simulateBarcodesButton.Visible = false;
        simulateBarcodesButton.Click += SimulateBarcodesButton_Click;

        statusStrip.BackColor = SystemColors.Control;
        statusStrip.Items.AddRange(new ToolStripItem[] { portCaptionLabel, portLabel, progressBar, infoCaptionLabel, infoLabel, linkStatusLabel, spacerStatusLabel, connectionCaptionLabel, connectionLabel, machineCaptionLabel, machineTypeLabel, extraStatusLabel });
        statusStrip.Location = new Point(0, 638);
        statusStrip.Name = StringLookup.db(-1592511435);
        statusStrip.Size = new Size(999, 25);
        statusStrip.TabIndex = 18;
        statusStrip.Text = StringLookup.db(-1592511435);

        portCaptionLabel.BackColor = SystemColors.Control;
        portCaptionLabel.Font = new Font(StringLookup.db(-1592511488), 9f, FontStyle.Bold);
        portCaptionLabel.Name = StringLookup.db(-1592511469);
        portCaptionLabel.Size = new Size(34, 20);
        portCaptionLabel.Text = StringLookup.db(-1592511411);

        portLabel.BackColor = SystemColors.Control;
        portLabel.ForeColor = Color.Blue;
        portLabel.Name = StringLookup.db(-1592511423);
        portLabel.Size = new Size(13, 20);
        portLabel.Text = StringLookup.db(-1592513608);

        progressBar.Margin = new Padding(10, 3, 1, 3);
        progressBar.Name = StringLookup.db(-1592513616);
        progressBar.Size = new Size(50, 19);

        infoCaptionLabel.BackColor = SystemColors.Control;
        infoCaptionLabel.Font = new Font(StringLookup.db(-1592511488), 9f, FontStyle.Bold);
        infoCaptionLabel.Margin = new Padding(20, 3, 0, 2);
        infoCaptionLabel.Name = StringLookup.db(-1592513644);
        infoCaptionLabel.Size = new Size(51, 20);
        infoCaptionLabel.Text = StringLookup.db(-1592513544);

        infoLabel.BackColor = SystemColors.Control;
        infoLabel.ForeColor = Color.FromArgb(192, 0, 0);
        infoLabel.Name = StringLookup.db(-1592513592);
        infoLabel.Size = new Size(45, 20);
        infoLabel.Text = StringLookup.db(-1592512004);

        linkStatusLabel.ForeColor = Color.Blue;
        linkStatusLabel.Margin = new Padding(30, 3, 0, 2);
        linkStatusLabel.Name = StringLookup.db(-1592513754);
        linkStatusLabel.Size = new Size(151, 20);
        linkStatusLabel.Text = StringLookup.db(-1592512369);
        linkStatusLabel.Click += LinkStatusLabel_Click;
        linkStatusLabel.MouseEnter += (sender, e) => linkStatusLabel.ForeColor = Color.Red;
        linkStatusLabel.MouseLeave += (sender, e) => linkStatusLabel.ForeColor = Color.Blue;

        spacerStatusLabel.Margin = new Padding(10, 3, 0, 2);
        spacerStatusLabel.Name = StringLookup.db(-1592513786);
        spacerStatusLabel.Size = new Size(15, 20);
        spacerStatusLabel.Text = StringLookup.db(-1592513694);

        connectionCaptionLabel.Font = new Font(StringLookup.db(-1592511488), 9f, FontStyle.Bold);
        connectionCaptionLabel.Margin = new Padding(10, 3, 0, 2);
        connectionCaptionLabel.Name = StringLookup.db(-1592513670);
        connectionCaptionLabel.Size = new Size(114, 20);
        connectionCaptionLabel.Text = StringLookup.db(-1592513707);

        connectionLabel.Name = StringLookup.db(-1592513861);
        connectionLabel.Size = new Size(12, 20);
        connectionLabel.Text = StringLookup.db(-1592513899);

        machineCaptionLabel.Font = new Font(StringLookup.db(-1592511488), 9f, FontStyle.Bold);
        machineCaptionLabel.Margin = new Padding(20, 3, 0, 2);
        machineCaptionLabel.Name = StringLookup.db(-1592513811);
        machineCaptionLabel.Size = new Size(63, 20);
        machineCaptionLabel.Text = StringLookup.db(-1592513807);

        machineTypeLabel.Name = StringLookup.db(-1592513826);
        machineTypeLabel.Size = new Size(34, 20);
        machineTypeLabel.Text = StringLookup.db(-1592513994);

        extraStatusLabel.Margin = new Padding(20, 3, 0, 2);
        extraStatusLabel.Name = StringLookup.db(-1592514035);
        extraStatusLabel.Size = new Size(13, 20);
        extraStatusLabel.Text = StringLookup.db(-1592513608);

        barcodesContextMenu.Items.AddRange(new ToolStripItem[] { deleteBarcodeMenuItem, addBarcodeMenuItem });
        barcodesContextMenu.Name = StringLookup.db(-1592513943);
        barcodesContextMenu.Size = new Size(176, 48);
        barcodesContextMenu.Opening += (sender, e) => deleteBarcodeMenuItem.Enabled = barcodesListView.SelectedObject != null;

        deleteBarcodeMenuItem.Name = StringLookup.db(-1592513976);
        deleteBarcodeMenuItem.Size = new Size(175, 22);
        deleteBarcodeMenuItem.Text = StringLookup.db(-1592511949);
        deleteBarcodeMenuItem.Click += DeleteBarcodeMenuItem_Click;

        addBarcodeMenuItem.Name = StringLookup.db(-1592514134);
        addBarcodeMenuItem.Size = new Size(175, 22);
        addBarcodeMenuItem.Text = StringLookup.db(-1592514171);
        addBarcodeMenuItem.Click += AddBarcodeMenuItem_Click;

        headerHotStyle.BackColor = Color.Red;
        headerHotStyle.ForeColor = Color.White;
        headerFormatStyle.Hot = headerHotStyle;
        headerNormalStyle.BackColor = Color.Black;
        headerNormalStyle.ForeColor = Color.Gainsboro;
        headerFormatStyle.Normal = headerNormalStyle;
        headerPressedStyle.BackColor = Color.FromArgb(64, 64, 64);
        headerPressedStyle.ForeColor = Color.White;
        headerPressedStyle.FrameColor = Color.WhiteSmoke;
        headerPressedStyle.FrameWidth = 2f;
        headerFormatStyle.Pressed = headerPressedStyle;

        hotItemStyle.BackColor = Color.Silver;
        hotItemStyle.ForeColor = Color.White;

        imageList.ImageStream = (ImageListStreamer)resources.GetObject(StringLookup.db(-1592514067));
        imageList.TransparentColor = Color.Transparent;
        imageList.Images.SetKeyName(0, StringLookup.db(-1592514102));
        imageList.Images.SetKeyName(1, StringLookup.db(-1592514094));
        imageList.Images.SetKeyName(2, StringLookup.db(-1592514269));
        imageList.Images.SetKeyName(3, StringLookup.db(-1592514256));
        imageList.Images.SetKeyName(4, StringLookup.db(-1592514274));
        imageList.Images.SetKeyName(5, StringLookup.db(-1592514202));

        blinkTimer.Interval = 10;
        blinkTimer.Tick += BlinkTimer_Tick;

        printDialog.UseEXDialog = true;

        printPreviewDialog.AutoScrollMargin = new Size(0, 0);
        printPreviewDialog.AutoScrollMinSize = new Size(0, 0);
        printPreviewDialog.ClientSize = new Size(400, 300);
        printPreviewDialog.Enabled = true;
        printPreviewDialog.Icon = (Icon)resources.GetObject(StringLookup.db(-1592514189));
        printPreviewDialog.Name = StringLookup.db(-1592514222);
        printPreviewDialog.Visible = false;

        spareContextMenu.Name = StringLookup.db(-1592514376);
        spareContextMenu.Size = new Size(61, 4);

        progressTimer.Interval = 50;
        progressTimer.Tick += ProgressTimer_Tick;

        idleTimer.Interval = 500;

        realTimeLog.Dock = DockStyle.Bottom;
        realTimeLog.LastOnTop = false;
        realTimeLog.Location = new Point(0, 519);
        realTimeLog.Margin = new Padding(4);
        realTimeLog.Name = StringLookup.db(-1592514432);
        realTimeLog.Size = new Size(999, 119);
        realTimeLog.TabIndex = 57;
        realTimeLog.WithWritingToFile = false;

        logSplitter.BackColor = Color.FromArgb(64, 0, 0);
        logSplitter.Dock = DockStyle.Bottom;
        logSplitter.Location = new Point(0, 512);
        logSplitter.MinSize = 0;
        logSplitter.Name = StringLookup.db(-1592514328);
        logSplitter.Size = new Size(999, 7);
        logSplitter.TabIndex = 58;
        logSplitter.TabStop = false;

        toolTip.IsBalloon = true;

        countedLabel.AutoSize = true;
        countedLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        countedLabel.ForeColor = Color.Black;
        countedLabel.Location = new Point(320, 57);
        countedLabel.Name = StringLookup.db(-1592514341);
        countedLabel.Size = new Size(57, 17);
        countedLabel.TabIndex = 56;
        countedLabel.Text = StringLookup.db(-1592514524);
        toolTip.SetToolTip(countedLabel, StringLookup.db(-1592514506));

        searchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        searchTextBox.BorderStyle = BorderStyle.FixedSingle;
        searchTextBox.Font = new Font(StringLookup.db(-1592514316), 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
        searchTextBox.Location = new Point(636, 282);
        searchTextBox.Name = StringLookup.db(-1592514540);
        searchTextBox.Size = new Size(89, 24);
        searchTextBox.TabIndex = 54;
        toolTip.SetToolTip(searchTextBox, StringLookup.db(-1592514438));
        searchTextBox.TextChanged += SearchTextBox_TextChanged;

        machineSumTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        machineSumTextBox.BorderStyle = BorderStyle.FixedSingle;
        machineSumTextBox.Font = new Font(StringLookup.db(-1592514316), 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
        machineSumTextBox.Location = new Point(636, 253);
        machineSumTextBox.Name = StringLookup.db(-1592514479);
        machineSumTextBox.ReadOnly = true;
        machineSumTextBox.Size = new Size(89, 24);
        machineSumTextBox.TabIndex = 49;
        machineSumTextBox.Text = StringLookup.db(-1592512591);
        toolTip.SetToolTip(machineSumTextBox, StringLookup.db(-1592512634));

        datePicker.CustomFormat = StringLookup.db(-1592512530);
        datePicker.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        datePicker.Format = DateTimePickerFormat.Custom;
        datePicker.Location = new Point(398, 23);
        datePicker.Name = StringLookup.db(-1592512516);
        datePicker.Size = new Size(124, 23);
        datePicker.TabIndex = 41;
        toolTip.SetToolTip(datePicker, StringLookup.db(-1592512549));

        totalSumTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        totalSumTextBox.BorderStyle = BorderStyle.FixedSingle;
        totalSumTextBox.Font = new Font(StringLookup.db(-1592514316), 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
        totalSumTextBox.ForeColor = Color.Black;
        totalSumTextBox.Location = new Point(890, 243);
        totalSumTextBox.Name = StringLookup.db(-1592512736);
        totalSumTextBox.ReadOnly = true;
        totalSumTextBox.Size = new Size(104, 26);
        totalSumTextBox.TabIndex = 45;
        totalSumTextBox.Text = StringLookup.db(-1592512591);
        toolTip.SetToolTip(totalSumTextBox, StringLookup.db(-1592512760));

        clearanceLabel.AutoSize = true;
        clearanceLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        clearanceLabel.ForeColor = Color.Blue;
        clearanceLabel.Location = new Point(151, 57);
        clearanceLabel.Name = StringLookup.db(-1592512752);
        clearanceLabel.Size = new Size(42, 17);
        clearanceLabel.TabIndex = 57;
        clearanceLabel.Text = StringLookup.db(-1592512648);
        toolTip.SetToolTip(clearanceLabel, StringLookup.db(-1592512689));

        searchTimer.Tick += SearchTimer_Tick;

        headerHotStyle2.BackColor = Color.Red;
        headerHotStyle2.ForeColor = Color.White;
        headerFormatStyle2.Hot = headerHotStyle2;
        headerNormalStyle2.BackColor = Color.Black;
        headerNormalStyle2.ForeColor = Color.Gainsboro;
        headerFormatStyle2.Normal = headerNormalStyle2;
        headerPressedStyle2.BackColor = Color.FromArgb(64, 64, 64);
        headerPressedStyle2.ForeColor = Color.White;
        headerPressedStyle2.FrameColor = Color.WhiteSmoke;
        headerPressedStyle2.FrameWidth = 2f;
        headerFormatStyle2.Pressed = headerPressedStyle2;

        headerFormatStyle3.Hot = headerHotStyle3;
        headerFormatStyle3.Normal = headerNormalStyle3;
        headerFormatStyle3.Pressed = headerPressedStyle3;

        barcodeToolTip.IsBalloon = true;

        licenseInfoLabel.AutoSize = true;
        licenseInfoLabel.BackColor = Color.Transparent;
        licenseInfoLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        licenseInfoLabel.ForeColor = Color.Black;
        licenseInfoLabel.Location = new Point(397, 3);
        licenseInfoLabel.Name = StringLookup.db(-1592512678);
        licenseInfoLabel.Size = new Size(116, 17);
        licenseInfoLabel.TabIndex = 57;
        licenseInfoLabel.Text = StringLookup.db(-1592512862);

        gradientPanel.BackColor = Color.Moccasin;
        gradientPanel.BorderStyle = BorderStyle.Fixed3D;
        gradientPanel.Controls.Add(stacker2Label);
        gradientPanel.Controls.Add(stacker1Label);
        gradientPanel.Controls.Add(logoPictureBox);
        gradientPanel.Controls.Add(messagePanel);
        gradientPanel.Controls.Add(grouper);
        gradientPanel.Controls.Add(totalNotesListView);
        gradientPanel.Controls.Add(totalSumTextBox);
        gradientPanel.Controls.Add(totalSumLabel);
        gradientPanel.Controls.Add(totalTicketsTextBox);
        gradientPanel.Controls.Add(totalNotesLabel);
        gradientPanel.Controls.Add(totalTicketsLabel);
        gradientPanel.Controls.Add(sloganLabel);
        gradientPanel.Dock = DockStyle.Fill;
        gradientPanel.SetStartColor(Color.Black);
        gradientPanel.SetGradientMode(LinearGradientMode.Horizontal);
        gradientPanel.Location = new Point(0, 55);
        gradientPanel.Margin = new Padding(0);
        gradientPanel.Name = StringLookup.db(-1592512884);
        gradientPanel.SetEndColor(Color.Wheat);
        gradientPanel.Size = new Size(999, 457);
        gradientPanel.TabIndex = 56;
        gradientPanel.SetDrawGradient(false);

        stacker2Label.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        stacker2Label.AutoSize = true;
        stacker2Label.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
        stacker2Label.ForeColor = Color.FromArgb(53, 53, 53);
        stacker2Label.Location = new Point(757, 387);
        stacker2Label.Name = StringLookup.db(-1592512895);
        stacker2Label.Size = new Size(93, 17);
        stacker2Label.TabIndex = 59;
        stacker2Label.Text = StringLookup.db(-1592510052);
        stacker2Label.Visible = false;

        stacker1Label.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        stacker1Label.AutoSize = true;
        stacker1Label.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
        stacker1Label.ForeColor = Color.FromArgb(53, 53, 53);
        stacker1Label.Location = new Point(757, 361);
        stacker1Label.Name = StringLookup.db(-1592512788);
        stacker1Label.Size = new Size(93, 17);
        stacker1Label.TabIndex = 57;
        stacker1Label.Text = StringLookup.db(-1592510031);
        stacker1Label.Visible = false;

        logoPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        logoPictureBox.Image = ImageResources.GetLogoBitmap();
        logoPictureBox.Location = new Point(757, 10);
        logoPictureBox.Name = StringLookup.db(-1592512773);
        logoPictureBox.Size = new Size(210, 27);
        logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        logoPictureBox.TabIndex = 58;
        logoPictureBox.TabStop = false;

        messagePanel.BackColor = Color.FromArgb(224, 224, 224);
        messagePanel.BorderStyle = BorderStyle.FixedSingle;
        messagePanel.Controls.Add(messageLabel);
        messagePanel.Dock = DockStyle.Bottom;
        messagePanel.Location = new Point(0, 415);
        messagePanel.Name = StringLookup.db(-1592512823);
        messagePanel.Padding = new Padding(5);
        messagePanel.Size = new Size(995, 38);
        messagePanel.TabIndex = 56;

        messageLabel.AutoSize = true;
        messageLabel.Font = new Font(StringLookup.db(-1592514316), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        messageLabel.ForeColor = Color.Maroon;
        messageLabel.Location = new Point(18, 5);
        messageLabel.Margin = new Padding(15);
        messageLabel.Name = StringLookup.db(-1592512806);
        messageLabel.Size = new Size(44, 15);
        messageLabel.TabIndex = 43;
        messageLabel.Text = StringLookup.db(-1592512986);

        grouper.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        grouper.BackgroundColor = Color.White;
        grouper.BackgroundGradientColor = Color.Silver;
        grouper.BackgroundGradientMode = Grouper.GroupBoxGradientMode.ForwardDiagonal;
        grouper.BorderColor = Color.Black;
        grouper.BorderThickness = 1f;
        grouper.Controls.Add(clearanceLabel);
        grouper.Controls.Add(countedLabel);
        grouper.Controls.Add(searchTextBox);
        grouper.Controls.Add(searchLabel);
        grouper.Controls.Add(barcodesListView);
        grouper.Controls.Add(machineNotesLabel);
        grouper.Controls.Add(machineSumTextBox);
        grouper.Controls.Add(machineSumLabel);
        grouper.Controls.Add(machineNotesListView);
        grouper.Controls.Add(dateLabel);
        grouper.Controls.Add(datePicker);
        grouper.Controls.Add(machinesLabel);
        grouper.Controls.Add(machinesListView);
        grouper.Controls.Add(operatorTextBox);
        grouper.Controls.Add(operatorLabel);
        grouper.CustomGroupBoxColor = Color.White;
        grouper.GroupImage = null;
        grouper.GroupTitle = string.Empty;
        grouper.Location = new Point(-5, -9);
        grouper.Name = StringLookup.db(-1592512968);
        grouper.Padding = new Padding(20);
        grouper.PaintGroupBox = false;
        grouper.RoundCorners = 4;
        grouper.ShadowColor = Color.DarkGray;
        grouper.ShadowControl = false;
        grouper.ShadowThickness = 3;
        grouper.Size = new Size(728, 427);
        grouper.TabIndex = 34;

        searchLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        searchLabel.AutoSize = true;
        searchLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        searchLabel.ForeColor = Color.Black;
        searchLabel.Location = new Point(567, 285);
        searchLabel.Name = StringLookup.db(-1592513017);
        searchLabel.Size = new Size(61, 17);
        searchLabel.TabIndex = 55;
        searchLabel.Text = StringLookup.db(-1592513000);

        barcodesListView.AllColumns.Add(barcodeColumn);
        barcodesListView.AllowDrop = true;
        barcodesListView.AlternateRowBackColor = Color.LightGreen;
        barcodesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        barcodesListView.BackColor = Color.White;
        barcodesListView.CellEditUseWholeCell = false;
        barcodesListView.Columns.AddRange(new ColumnHeader[] { barcodeColumn });
        barcodesListView.ContextMenuStrip = barcodesContextMenu;
        barcodesListView.Cursor = Cursors.Default;
        barcodesListView.Enabled = false;
        barcodesListView.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        barcodesListView.FullRowSelect = true;
        barcodesListView.HeaderFormatStyle = headerFormatStyle;
        barcodesListView.HideSelection = false;
        barcodesListView.Location = new Point(455, 310);
        barcodesListView.Name = StringLookup.db(-1592512918);
        barcodesListView.ShowGroups = false;
        barcodesListView.Size = new Size(270, 111);
        barcodesListView.SmallImageList = imageList;
        barcodesListView.TabIndex = 51;
        barcodesListView.UseAlternatingBackColors = true;
        barcodesListView.UseCompatibleStateImageBehavior = false;
        barcodesListView.UseNotifyPropertyChanged = true;
        barcodesListView.View = View.Details;
        barcodesListView.MouseDoubleClick += BarcodesListView_MouseDoubleClick;

        barcodeColumn.AspectName = StringLookup.db(-1592512948);
        barcodeColumn.FillsFreeSpace = true;
        barcodeColumn.ImageAspectName = StringLookup.db(-1592512930);
        barcodeColumn.IsEditable = false;
        barcodeColumn.Text = StringLookup.db(-1592513106);
        barcodeColumn.Width = 75;

        machineNotesLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        machineNotesLabel.AutoSize = true;
        machineNotesLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        machineNotesLabel.ForeColor = Color.Black;
        machineNotesLabel.Location = new Point(525, 75);
        machineNotesLabel.Name = StringLookup.db(-1592513096);
        machineNotesLabel.Size = new Size(135, 17);
        machineNotesLabel.TabIndex = 49;
        machineNotesLabel.Text = StringLookup.db(-1592513139);

        machineSumLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        machineSumLabel.AutoSize = true;
        machineSumLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        machineSumLabel.ForeColor = Color.Black;
        machineSumLabel.Location = new Point(582, 258);
        machineSumLabel.Name = StringLookup.db(-1592513131);
        machineSumLabel.Size = new Size(44, 17);
        machineSumLabel.TabIndex = 50;
        machineSumLabel.Text = StringLookup.db(-1592513050);

        machineNotesListView.AllColumns.Add(denominationColumn);
        machineNotesListView.AllColumns.Add(countColumn);
        machineNotesListView.AllColumns.Add(sumColumn);
        machineNotesListView.AllowDrop = true;
        machineNotesListView.AlternateRowBackColor = Color.LightGreen;
        machineNotesListView.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        machineNotesListView.BackColor = Color.White;
        machineNotesListView.CellEditUseWholeCell = false;
        machineNotesListView.Columns.AddRange(new ColumnHeader[] { denominationColumn, countColumn, sumColumn });
        machineNotesListView.Cursor = Cursors.Default;
        machineNotesListView.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        machineNotesListView.FullRowSelect = true;
        machineNotesListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        machineNotesListView.HideSelection = false;
        machineNotesListView.Location = new Point(455, 93);
        machineNotesListView.Name = StringLookup.db(-1592513029);
        machineNotesListView.ShowGroups = false;
        machineNotesListView.Size = new Size(270, 155);
        machineNotesListView.TabIndex = 44;
        machineNotesListView.UseAlternatingBackColors = true;
        machineNotesListView.UseCompatibleStateImageBehavior = false;
        machineNotesListView.UseNotifyPropertyChanged = true;
        machineNotesListView.View = View.Details;
        machineNotesListView.CellEditFinishing += MachineNotesListView_CellEditFinishing;
        machineNotesListView.ItemSelectionChanged += MachineNotesListView_ItemSelectionChanged;

        denominationColumn.AspectName = StringLookup.db(-1592513070);
        denominationColumn.HeaderTextAlign = HorizontalAlignment.Center;
        denominationColumn.ImageAspectName = StringLookup.db(-1592512930);
        denominationColumn.IsEditable = false;
        denominationColumn.Sortable = false;
        denominationColumn.Text = StringLookup.db(-1592509619);
        denominationColumn.TextAlign = HorizontalAlignment.Center;
        denominationColumn.Width = 105;

        countColumn.AspectName = StringLookup.db(-1592509608);
        countColumn.HeaderTextAlign = HorizontalAlignment.Center;
        countColumn.Sortable = false;
        countColumn.Text = StringLookup.db(-1592509608);
        countColumn.TextAlign = HorizontalAlignment.Center;
        countColumn.Width = 82;

        sumColumn.AspectName = StringLookup.db(-1592509655);
        sumColumn.AspectToStringFormat = StringLookup.db(-1592513220);
        sumColumn.FillsFreeSpace = true;
        sumColumn.HeaderTextAlign = HorizontalAlignment.Center;
        sumColumn.IsEditable = false;
        sumColumn.Sortable = false;
        sumColumn.Text = StringLookup.db(-1592509655);
        sumColumn.TextAlign = HorizontalAlignment.Center;
        sumColumn.Width = 89;

        dateLabel.AutoSize = true;
        dateLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        dateLabel.ForeColor = Color.Black;
        dateLabel.Location = new Point(289, 25);
        dateLabel.Name = StringLookup.db(-1592513232);
        dateLabel.Size = new Size(103, 17);
        dateLabel.TabIndex = 42;
        dateLabel.Text = StringLookup.db(-1592510947);

        machinesLabel.AutoSize = true;
        machinesLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        machinesLabel.ForeColor = Color.Black;
        machinesLabel.Location = new Point(17, 57);
        machinesLabel.Name = StringLookup.db(-1592513275);
        machinesLabel.Size = new Size(72, 17);
        machinesLabel.TabIndex = 40;
        machinesLabel.Text = StringLookup.db(-1592513258);

        machinesListView.AllColumns.Add(iconColumn);
        machinesListView.AllColumns.Add(machineNumberColumn);
        machinesListView.AllColumns.Add(machineNameColumn);
        machinesListView.AllColumns.Add(machineSumColumn);
        machinesListView.AllColumns.Add(expectedColumn);
        machinesListView.AllColumns.Add(differenceColumn);
        machinesListView.AllColumns.Add(ticketsColumn);
        machinesListView.AllColumns.Add(expectedTicketsColumn);
        machinesListView.AllColumns.Add(ticketDifferenceColumn);
        machinesListView.AllowDrop = true;
        machinesListView.AlternateRowBackColor = Color.LightGreen;
        machinesListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        machinesListView.BackColor = Color.White;
        machinesListView.CellEditUseWholeCell = false;
        machinesListView.Columns.AddRange(new ColumnHeader[] { iconColumn, machineNumberColumn, machineNameColumn, machineSumColumn, expectedColumn, differenceColumn, ticketsColumn, expectedTicketsColumn, ticketDifferenceColumn });
        machinesListView.Cursor = Cursors.Default;
        machinesListView.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        machinesListView.FullRowSelect = true;
        machinesListView.HeaderFormatStyle = headerFormatStyle;
        machinesListView.HideSelection = false;
        machinesListView.HotItemStyle = hotItemStyle;
        machinesListView.Location = new Point(4, 93);
        machinesListView.MultiSelect = false;
        machinesListView.Name = StringLookup.db(-1592513178);
        machinesListView.ShowGroups = false;
        machinesListView.Size = new Size(449, 328);
        machinesListView.SmallImageList = imageList;
        machinesListView.TabIndex = 2;
        machinesListView.UseAlternatingBackColors = true;
        machinesListView.UseCellFormatEvents = true;
        machinesListView.UseCompatibleStateImageBehavior = false;
        machinesListView.UseNotifyPropertyChanged = true;
        machinesListView.View = View.Details;
        machinesListView.AfterSorting += MachinesListView_AfterSorting;
        machinesListView.BeforeSorting += MachinesListView_BeforeSorting;
        machinesListView.CellEditFinishing += (sender, e) => ShowMessage(string.Empty, Color.Black);
        machinesListView.CellEditStarting += MachinesListView_CellEditStarting;
        machinesListView.CellClick += MachinesListView_CellClick;
        machinesListView.FormatCell += MachinesListView_FormatCell;
        machinesListView.SelectionChanged += MachinesListView_SelectionChanged;
        machinesListView.SelectedIndexChanged += MachinesListView_SelectedIndexChanged;
        machinesListView.KeyPress += MachinesListView_KeyPress;

        iconColumn.MaximumWidth = 30;
        iconColumn.Text = string.Empty;
        iconColumn.Width = 30;

        machineNumberColumn.AspectName = StringLookup.db(-1592513202);
        machineNumberColumn.HeaderTextAlign = HorizontalAlignment.Center;
        machineNumberColumn.ImageAspectName = StringLookup.db(-1592512930);
        machineNumberColumn.IsEditable = false;
        machineNumberColumn.Text = StringLookup.db(-1592513209);
        machineNumberColumn.TextAlign = HorizontalAlignment.Center;
        machineNumberColumn.Width = 110;

        machineNameColumn.AspectName = StringLookup.db(-1592513196);
        machineNameColumn.HeaderTextAlign = HorizontalAlignment.Center;
        machineNameColumn.IsEditable = false;
        machineNameColumn.MinimumWidth = 110;
        machineNameColumn.Text = StringLookup.db(-1592513365);
        machineNameColumn.TextAlign = HorizontalAlignment.Center;
        machineNameColumn.Width = 146;

        machineSumColumn.AspectName = StringLookup.db(-1592513358);
        machineSumColumn.AspectToStringFormat = StringLookup.db(-1592513220);
        machineSumColumn.HeaderTextAlign = HorizontalAlignment.Center;
        machineSumColumn.IsEditable = false;
        machineSumColumn.Text = StringLookup.db(-1592509655);
        machineSumColumn.TextAlign = HorizontalAlignment.Center;
        machineSumColumn.Width = 104;

        expectedColumn.AspectName = StringLookup.db(-1592509638);
        expectedColumn.AspectToStringFormat = StringLookup.db(-1592513220);
        expectedColumn.HeaderTextAlign = HorizontalAlignment.Center;
        expectedColumn.IsEditable = false;
        expectedColumn.Text = StringLookup.db(-1592509638);
        expectedColumn.TextAlign = HorizontalAlignment.Center;
        expectedColumn.Width = 104;

        differenceColumn.AspectName = StringLookup.db(-1592509683);
        differenceColumn.AspectToStringFormat = StringLookup.db(-1592513220);
        differenceColumn.HeaderTextAlign = HorizontalAlignment.Center;
        differenceColumn.IsEditable = false;
        differenceColumn.Text = StringLookup.db(-1592509270);
        differenceColumn.TextAlign = HorizontalAlignment.Center;
        differenceColumn.Width = 104;

        ticketsColumn.AspectName = StringLookup.db(-1592513400);
        ticketsColumn.HeaderTextAlign = HorizontalAlignment.Center;
        ticketsColumn.IsEditable = false;
        ticketsColumn.Text = StringLookup.db(-1592509096);
        ticketsColumn.TextAlign = HorizontalAlignment.Center;
        ticketsColumn.Width = 100;

        expectedTicketsColumn.AspectName = StringLookup.db(-1592513383);
        expectedTicketsColumn.HeaderTextAlign = HorizontalAlignment.Center;
        expectedTicketsColumn.Text = StringLookup.db(-1592509251);
        expectedTicketsColumn.TextAlign = HorizontalAlignment.Center;
        expectedTicketsColumn.Width = 130;

        ticketDifferenceColumn.AspectName = StringLookup.db(-1592512036);
        ticketDifferenceColumn.HeaderTextAlign = HorizontalAlignment.Center;
        ticketDifferenceColumn.Text = StringLookup.db(-1592509308);
        ticketDifferenceColumn.TextAlign = HorizontalAlignment.Center;
        ticketDifferenceColumn.Width = 100;

        operatorTextBox.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        operatorTextBox.Location = new Point(154, 24);
        operatorTextBox.Name = StringLookup.db(-1592513309);
        operatorTextBox.Size = new Size(108, 23);
        operatorTextBox.TabIndex = 37;

        operatorLabel.AutoSize = true;
        operatorLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        operatorLabel.ForeColor = Color.Black;
        operatorLabel.Location = new Point(17, 25);
        operatorLabel.Name = StringLookup.db(-1592513334);
        operatorLabel.Size = new Size(116, 17);
        operatorLabel.TabIndex = 38;
        operatorLabel.Text = StringLookup.db(-1592512862);

        totalNotesListView.AllColumns.Add(totalDenominationColumn);
        totalNotesListView.AllColumns.Add(totalCountColumn);
        totalNotesListView.AllColumns.Add(totalSumColumn);
        totalNotesListView.AllowDrop = true;
        totalNotesListView.AlternateRowBackColor = Color.LightGreen;
        totalNotesListView.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        totalNotesListView.BackColor = Color.White;
        totalNotesListView.CellEditUseWholeCell = false;
        totalNotesListView.Columns.AddRange(new ColumnHeader[] { totalDenominationColumn, totalCountColumn, totalSumColumn });
        totalNotesListView.Cursor = Cursors.Default;
        totalNotesListView.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        totalNotesListView.FullRowSelect = true;
        totalNotesListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
        totalNotesListView.HideSelection = false;
        totalNotesListView.Location = new Point(723, 84);
        totalNotesListView.Name = StringLookup.db(-1592513313);
        totalNotesListView.ShowGroups = false;
        totalNotesListView.Size = new Size(270, 155);
        totalNotesListView.TabIndex = 45;
        totalNotesListView.UseAlternatingBackColors = true;
        totalNotesListView.UseCompatibleStateImageBehavior = false;
        totalNotesListView.UseNotifyPropertyChanged = true;
        totalNotesListView.View = View.Details;
        totalNotesListView.ItemSelectionChanged += TotalNotesListView_ItemSelectionChanged;

        totalDenominationColumn.AspectName = StringLookup.db(-1592513070);
        totalDenominationColumn.AspectToStringFormat = StringLookup.db(-1592513220);
        totalDenominationColumn.FillsFreeSpace = true;
        totalDenominationColumn.HeaderTextAlign = HorizontalAlignment.Center;
        totalDenominationColumn.ImageAspectName = StringLookup.db(-1592512930);
        totalDenominationColumn.IsEditable = false;
        totalDenominationColumn.Sortable = false;
        totalDenominationColumn.Text = StringLookup.db(-1592509619);
        totalDenominationColumn.TextAlign = HorizontalAlignment.Center;
        totalDenominationColumn.Width = 105;

        totalCountColumn.AspectName = StringLookup.db(-1592509608);
        totalCountColumn.HeaderTextAlign = HorizontalAlignment.Center;
        totalCountColumn.Sortable = false;
        totalCountColumn.Text = StringLookup.db(-1592509608);
        totalCountColumn.TextAlign = HorizontalAlignment.Center;

        totalSumColumn.AspectName = StringLookup.db(-1592509655);
        totalSumColumn.AspectToStringFormat = StringLookup.db(-1592513220);
        totalSumColumn.HeaderTextAlign = HorizontalAlignment.Center;
        totalSumColumn.IsEditable = false;
        totalSumColumn.Sortable = false;
        totalSumColumn.Text = StringLookup.db(-1592509655);
        totalSumColumn.TextAlign = HorizontalAlignment.Center;
        totalSumColumn.Width = 89;

        totalSumLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        totalSumLabel.AutoSize = true;
        totalSumLabel.BackColor = Color.Transparent;
        totalSumLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        totalSumLabel.ForeColor = Color.Black;
        totalSumLabel.Location = new Point(835, 248);
        totalSumLabel.Name = StringLookup.db(-1592513477);
        totalSumLabel.Size = new Size(44, 17);
        totalSumLabel.TabIndex = 47;
        totalSumLabel.Text = StringLookup.db(-1592513050);

        totalTicketsTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        totalTicketsTextBox.BorderStyle = BorderStyle.FixedSingle;
        totalTicketsTextBox.Font = new Font(StringLookup.db(-1592514316), 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
        totalTicketsTextBox.ForeColor = Color.Black;
        totalTicketsTextBox.Location = new Point(890, 275);
        totalTicketsTextBox.Name = StringLookup.db(-1592513530);
        totalTicketsTextBox.ReadOnly = true;
        totalTicketsTextBox.Size = new Size(104, 26);
        totalTicketsTextBox.TabIndex = 56;
        totalTicketsTextBox.Text = StringLookup.db(-1592512591);

        totalNotesLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        totalNotesLabel.AutoSize = true;
        totalNotesLabel.BackColor = Color.Transparent;
        totalNotesLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        totalNotesLabel.ForeColor = Color.Black;
        totalNotesLabel.Location = new Point(771, 66);
        totalNotesLabel.Name = StringLookup.db(-1592513430);
        totalNotesLabel.Size = new Size(182, 17);
        totalNotesLabel.TabIndex = 46;
        totalNotesLabel.Text = StringLookup.db(-1592513409);

        totalTicketsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        totalTicketsLabel.AutoSize = true;
        totalTicketsLabel.BackColor = Color.Transparent;
        totalTicketsLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        totalTicketsLabel.ForeColor = Color.Black;
        totalTicketsLabel.Location = new Point(835, 278);
        totalTicketsLabel.Name = StringLookup.db(-1592513441);
        totalTicketsLabel.Size = new Size(53, 17);
        totalTicketsLabel.TabIndex = 57;
        totalTicketsLabel.Text = StringLookup.db(-1592509096);

        sloganLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        sloganLabel.AutoSize = true;
        sloganLabel.BackColor = Color.Transparent;
        sloganLabel.Font = new Font(StringLookup.db(-1592515675), 10f, FontStyle.Italic, GraphicsUnit.Point, 0);
        sloganLabel.ForeColor = Color.Maroon;
        sloganLabel.Location = new Point(768, 37);
        sloganLabel.Name = StringLookup.db(-1592515664);
        sloganLabel.Size = new Size(194, 18);
        sloganLabel.TabIndex = 52;
        sloganLabel.Text = StringLookup.db(-1592515707);

        stackerTimer.Interval = 500;
        stackerTimer.Tick += StackerTimer_Tick;

        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(999, 663);
        Controls.Add(gradientPanel);
        Controls.Add(logSplitter);
        Controls.Add(licenseInfoLabel);
        Controls.Add(realTimeLog);
        Controls.Add(statusStrip);
        Controls.Add(toolStrip);
        Controls.Add(menuStrip);
        ForeColor = Color.Black;
        Icon = (Icon)resources.GetObject(StringLookup.db(-1592515614));
        MainMenuStrip = menuStrip;
        Margin = new Padding(4);
        MinimumSize = new Size(812, 516);
        Name = StringLookup.db(-1592515597);
        SecondColor = SystemColors.Control;
        StartPosition = FormStartPosition.CenterScreen;
        Text = StringLookup.db(-1592515648);
        UseGradientColor = false;
        Load += (sender, e) =>
        {
            SplashForm splash = new SplashForm();
            splash.ShowDialog();
            LoadStartup();
        };
        Shown += MainForm2_Shown;
        menuStrip.ResumeLayout(false);
        menuStrip.PerformLayout();
        toolStrip.ResumeLayout(false);
        toolStrip.PerformLayout();
        statusStrip.ResumeLayout(false);
        statusStrip.PerformLayout();
        barcodesContextMenu.ResumeLayout(false);
        gradientPanel.ResumeLayout(false);
        gradientPanel.PerformLayout();
        ((ISupportInitialize)logoPictureBox).EndInit();
        messagePanel.ResumeLayout(false);
        messagePanel.PerformLayout();
        grouper.ResumeLayout(false);
        grouper.PerformLayout();
        ((ISupportInitialize)barcodesListView).EndInit();
        ((ISupportInitialize)machineNotesListView).EndInit();
        ((ISupportInitialize)machinesListView).EndInit();
        ((ISupportInitialize)totalNotesListView).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Prints the current clearance. If any machine is still uncounted, the first such ID is named
    /// and the operator must answer Yes. Printing starts from page 0 on the printer picked in the
    /// dialog.
    /// </summary>
    private void PrintButton_Click(object sender, EventArgs e)
    {
        try
        {
            PokerMachineOLVContainer uncounted = dbManager.CurrentClearance.MachineConts
                .Select(m => OnePokerMachineContainerEx.BuildOVL(m))
                .Where(m => !m.Counted)
                .FirstOrDefault();
            if (uncounted != null)
            {
                if (MessageBox.Show(StringLookup.db(-1592511652) + uncounted.ID.ToString() + StringLookup.db(-1592511869), StringLookup.db(-1592508637), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
            }
            printPageNumber = 0;
            PrintDocument document = new PrintDocument();
            printDialog.Document = document;
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                document.PrinterSettings = printDialog.PrinterSettings;
                printPageNumber = 0;
                document.PrintPage += OnPrintPage;
                document.Print();
            }
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592511751) + ex.Message + StringLookup.db(-1592508899) + ex.StackTrace);
        }
    }

    /// <summary>
    /// Starts a new clearance after a Yes. An operator name is required, and with variants an
    /// expected-values file must be picked; it is stored in settings before the clearance is
    /// created. The panels are then cleared and the buttons and columns updated.
    /// </summary>
    private void NewClearanceButton_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show(StringLookup.db(-1592509189), StringLookup.db(-1592509217), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
        {
            return;
        }
        if (string.IsNullOrEmpty(operatorTextBox.Text))
        {
            MessageBox.Show(StringLookup.db(-1592509402), StringLookup.db(-1592509217), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            return;
        }
        if (settings.UseVariants)
        {
            MessageBox.Show(StringLookup.db(-1592509333), StringLookup.db(-1592509351), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = StringLookup.db(-1592511577);
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                settings.ExpectedValsFile = openFileDialog.FileName;
            }
            else
            {
                MessageBox.Show(StringLookup.db(-1592511506), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
        }
        barcodesListView.Enabled = true;
        selectionButton.Enabled = false;
        resetMachineButton.Enabled = true;
        machinesListView.ClearObjects();
        barcodesListView.ClearObjects();
        UpdateBarcodeHeader(0);
        CreateClearance();
        UpdateClearanceButtons();
        UpdateDeleteButton();
        ShowEmptyBreakDown(machineNotesListView);
        UpdateColumnVisibility();
    }

    /// <summary>
    /// Turns a device denomination into a note row owned by dbManager.CurrentPockerMachine; a
    /// machine must be selected first.
    /// </summary>
    private NoteContainer ToNoteContainer(DenominationContainer denomination)
    {
        return new NoteContainer { Count = denomination.NotesCount, Denomination = denomination.Denomination, OnePokerMachineContainerId = dbManager.CurrentPockerMachine.Id };
    }

    /// <summary>
    /// Shows the count of counted machines out of all machines, for example 3 of 10; blank when no
    /// machine is selected.
    /// </summary>
    private void UpdateCountedLabelOnUi()
    {
        if (GetSelectedMachine() == null)
        {
            countedLabel.Text = string.Empty;
            return;
        }
        IEnumerable<PokerMachineOLVContainer> machines = machinesListView.Objects.Cast<PokerMachineOLVContainer>();
        int counted = machines.Count(m => m.Counted);
        countedLabel.Text = StringLookup.db(-1592515799) + counted.ToString() + StringLookup.db(-1592515783) + machines.Count().ToString();
    }

    /// <summary>
    /// Callback for image-capable communicators, wired in CreateCommunicator; it writes the
    /// connection label through Invoke.
    /// </summary>
    private void OnConnected(bool connected)
    {
        SetConnectionText(connected ? StringLookup.db(-1592515791) : StringLookup.db(-1592513899));
    }

    /// <summary>
    /// Called by the device link on each stacker report. BeginInvoke updates the label without
    /// blocking the caller. The timestamp is written first so StackerTimer_Tick keeps the label
    /// shown.
    /// </summary>
    private void OnStackerProgress(Stackers stacker, int count)
    {
        imageProcessor.Tick();
        lastStackerUpdate = DateTime.Now;
        BeginInvoke(new Action(() =>
        {
            if (stacker == Stackers.Stacker1)
            {
                stacker1Label.Visible = true;
                stacker1Label.Text = StringLookup.db(-1592510031) + count.ToString();
                return;
            }
            stacker2Label.Visible = true;
            stacker2Label.Text = StringLookup.db(-1592510052) + count.ToString();
        }));
    }

    /// <summary>
    /// Matches a clearance against the stored LastCurentID using its old-style display string;
    /// LoadStartup reopens the first match.
    /// </summary>
    private bool IsLastCurrentClearance(Clearance clearance)
    {
        return ClearanceExt.DisplayedStringOldStyle(clearance) == settings.LastCurentID;
    }

    /// <summary>
    /// Fills the notes panel from the selected machine's breakdown. Rows with denomination -1 are
    /// skipped, and placeholders are shown when there is no machine or no breakdown. The sum is
    /// formatted into the machine total box.
    /// </summary>
    private void RefreshMachineNotesOnUi()
    {
        try
        {
            machineNotesListView.ClearObjects();
            PokerMachineOLVContainer machine = GetSelectedMachine();
            if (machine == null)
            {
                ShowEmptyBreakDown(machineNotesListView);
                return;
            }
            List<BreakDownCont> breakDowns = OnePokerMachineContainerEx.BuildBreakDowns(machine.PrimeObject);
            if (breakDowns.Count == 0)
            {
                ShowEmptyBreakDown(machineNotesListView);
            }
            else
            {
                foreach (BreakDownCont breakDown in breakDowns)
                {
                    if (breakDown.Denomination != -1)
                    {
                        machineNotesListView.AddObject(breakDown);
                    }
                }
            }
            machineSumTextBox.Text = machine.Sum.ToString(StringLookup.db(-1592509506));
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, StringLookup.db(-1592515839) + ex.Message + StringLookup.db(-1592508899) + ex.StackTrace);
        }
    }

    /// <summary>
    /// Fills the clearance-wide breakdown and totals. BuildTotalBreakDown sets totalSum through its
    /// ref parameter. With no machine selected, both totals show 0 over placeholder rows.
    /// </summary>
    private void RefreshTotalsOnUi()
    {
        try
        {
            ShowEmptyBreakDown(totalNotesListView);
            int totalSum = 0;
            int totalTickets = 0;
            if (GetSelectedMachine() != null)
            {
                totalNotesListView.ClearObjects();
                BreakDownCont[] totals = ClearanceExt.BuildTotalBreakDown(dbManager.CurrentClearance, out totalSum);
                totalTickets = ClearanceExt.GetTotalTickets(dbManager.CurrentClearance);
                if (totals == null || totals.Length == 0)
                {
                    ShowEmptyBreakDown(totalNotesListView);
                }
                else
                {
                    totalNotesListView.AddObjects(totals);
                }
            }
            totalSumTextBox.Text = totalSum.ToString(StringLookup.db(-1592509506));
            totalTicketsTextBox.Text = totalTickets.ToString();
        }
        catch (Exception ex)
        {
            AddMessage(MessClass.Error, string.Concat(StringLookup.db(-1592515737), ex.Message, StringLookup.db(-1592508899), ex.StackTrace));
        }
    }

    private void ClearSearchText()
    {
        searchTextBox.Text = string.Empty;
    }
}
