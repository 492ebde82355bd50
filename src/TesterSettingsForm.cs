/*
 * Edits a TesterSettings object in place through a dialog. Setting_Load copies its values into the
 * controls, and btnSaveSettings_Click writes them back once CheckList finds no repeated machine
 * number. The list olvmno holds SettItem rows that can be added as ranges, inserted, deleted and
 * dragged into a new order. Saving reads those rows in their displayed order. ShowMachineTypeControls
 * decides which controls are shown for the machine type, the barcode option and the authorisation,
 * and the blockClose flag links the save check to OnFormClosing so a failed check keeps the dialog
 * open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Abacus.Common;
using BrightIdeasSoftware;
using DataEngine;
using DataEngine.SRC.DeviceFactory;
using JObjSaver;
using SBProtocol;

    public sealed partial class TesterSettingsForm : Form, ILog
    {
        /// <summary>
        /// btnSaveSettings_Click changes this object in place, so the caller sees the edits through
        /// the reference it passed in.
        /// </summary>
        private readonly TesterSettings _tesSetting;
        private readonly ILog _log;
        private AuthCont _auth;

        /// <summary>
        /// The database manager passed in by the caller.
        /// </summary>
        private DbManager _dbManager;
        /// <summary>
        /// CheckList sets this to true when it finds a duplicate, and OnFormClosing then cancels
        /// a close. A passing check clears it, and so does the Close button, whose click is wired
        /// to cbmachineSel_GotFocus.
        /// </summary>
        private bool blockClose;

        public TesterSettingsForm() :this(null,null,null,null)
        {
        
        }

        public TesterSettingsForm(TesterSettings setting, ILog log,AuthCont auth,DbManager dbManager)
        {
            this._tesSetting = setting;
            this._log = log;
            this._auth = auth;
            _dbManager = dbManager;

           

            InitializeComponent();
            MainForm2.FitColumnsToSpace(olvmno);
            this.olvmno.CellEditActivation = ObjectListView.CellEditActivateMode.DoubleClick;
            this.ClearanceTicketCreation();
            olvmno.AddDecoration(new SelectionOverlay());
            olvmno.UseCustomSelectionColors = true;
            this.olvmno.HighlightBackgroundColor = Color.Wheat;
            this.olvmno.HighlightForegroundColor = Color.Black;
            // Sorts the keys alphabetically and then moves one named entry to the end. Setting
            // DataSource replaces the items listed in the designer.
            List<string> ditems = new List<string>(StringKeyTable.StringKeys.ToList().OrderBy(x => x));
            ditems.Remove("Marco Point 218");
            ditems.Add("Marco Point 218");
            this.cmbPokerMachSel.DataSource = ditems;
            this.toolTip2.SetToolTip(olvmno, "Please drag row to reorder sequence.");
            // Starts disabled; only ShowMachineTypeControls enables it, and only when the barcode
            // option and the image-saving permission are both present.
            this.checkBoxImage.Enabled = false;
            this.openFileDialog1.Filter = "text files (*.txt)|*.txt|All files (*.*)|*.*";
            lblBarServer.Visible = false;
            cmbTSNo.Visible = false;
        }

        private void ClearanceTicketCreation()
        {
            //Create drag&drop handlers
            this.olvmno.DragSource = new SimpleDragSource();
            // Together with the drag source, this lets rows be dragged to new positions inside
            // olvmno.
            this.olvmno.DropSink = new RearrangingDropSink(true);
        }

        /// <summary>
        /// Hides every machine-dependent control first, then shows the ones that apply. Without an
        /// AuthCont the machine type selector is shown. Slingobank shows the ticket stacker
        /// selector and keeps the image checkbox visible. Every other machine shows the port
        /// selector and hides the image checkbox.
        /// </summary>
        private void ShowMachineTypeControls(Machine machine)
        {
            lblMachineNo.Visible = false;
            cbmachineSel.Visible = false;
            lblMachineNAge.Visible = false;
            cmbMachines.Visible = false;
            lblBarServer.Visible = false;
            this.cmbTSNo.Visible = false;
            checkBoxImage.Visible = true;
            checkBoxImage.Enabled = false;
            lblBarServer.Visible = false;
            cmbTSNo.Visible = false;

            if (_auth != null)
            {
                // The image checkbox is enabled only when barcode printing is checked and the
                // authorisation allows image saving.
                if (this.checkBoxBar.Checked && _auth.AllowImageSaving)
                {
                    checkBoxImage.Enabled = true;
                }
            }
            else
            {
                lblMachineNAge.Visible = true;
                this.cmbMachines.Visible = true;
            }

            if (machine == Machine.Slingobank)
            {
                lblBarServer.Visible = true;
                cmbTSNo.Visible = true;
                return;
            }

            lblMachineNo.Visible = true;
            cbmachineSel.Visible = true;
            checkBoxImage.Visible = false;
        }

        private void Setting_Load(object sender, EventArgs e)
        {
            // Adds "COM1" to "COM99". This must run before SetPort, which searches these items.
            for (int i = 1; i < 100; i++)
            {
                cbmachineSel.Items.Add("COM"+i.ToString());
            }

            this.SetBaudRate(_tesSetting.BaudRate);
            this.SetPort(_tesSetting.Port);

            // Setting DataSource and SelectedItem raises SelectedIndexChanged, but that handler
            // ignores changes while the combo is unfocused. Visibility is therefore applied by the
            // explicit call at the end of this method.
            cmbMachines.DataSource = Enum.GetValues(typeof(Machine)).Cast<Machine>().Distinct().ToList();
            cmbMachines.SelectedItem = _tesSetting._Machine;

            checkBoxBar.Checked = _tesSetting.UseBarcode;
            checkBoxVariant.Checked = _tesSetting.UseVariants;
            checkBoxexpectedticket.Checked = _tesSetting.UseExpectedTicket;

            // As with the click handlers on either ticket checkbox, these controls are enabled when
            // either one is checked.
            this.txtExpectedFileTicket.Enabled = _tesSetting.UseVariants || _tesSetting.UseExpectedTicket;
            this.button1.Enabled = _tesSetting.UseVariants || _tesSetting.UseExpectedTicket;
            this.checkBoxDelClear.Checked = _tesSetting.DisplayDeleteClearanceButton;

            if (_tesSetting.PokerMachineSoftware != null)
                this.cmbPokerMachSel.SelectedItem = _tesSetting.PokerMachineSoftware;
            else
                this.cmbPokerMachSel.SelectedIndex = 0;

            // Copies, so that rows edited and then left with Close do not change the settings.
            this.olvmno.Objects = _tesSetting.ClearenceTemplate?.Select(i => new SettItem { Id = i.Id, TesterSettingsId = i.TesterSettingsId, MachineNo = i.MachineNo, MachineName = i.MachineName, Expected = i.Expected }).ToList();

            this.checkBoxscroll.Enabled = _tesSetting.UseVariants || _tesSetting.UseExpectedTicket;
            this.checkBoxscroll.Checked = _tesSetting.Autoscroll;
            this.txtExpectedFileTicket.Text = _tesSetting.ExpectedFormatFile;

            try
            {
                // An index outside the three stacker items throws. The catch selects index 0,
                // "None".
                cmbTSNo.SelectedIndex = _tesSetting.TicketStackerNumber;
            }
            catch (Exception)
            {
                cmbTSNo.SelectedIndex = 0;
            }
            cmbTSNo.Enabled = _tesSetting.UseBarcode;

            if (_auth != null)
            {
                // Without permission the checkbox keeps its designer default of unchecked.
                if (_auth.AllowImageSaving)
                {
                    checkBoxImage.Checked = _tesSetting.TicketSaveImages;
                }
            }
           
            // A null drive leaves the checkbox unchecked. The checkbox's own handler returns early
            // because the checkbox is not focused here, so this assignment does not open the drive
            // dialog.
            var mngDrive = BaseSettings<AbacusAppGeneralSettings>.Instance().NetworkMappedDrive;
            chkUseMngDrive.Checked = mngDrive != null;
            lblMngDrive.Text = mngDrive;
            this.ShowMachineTypeControls(_tesSetting._Machine);
        }

        /// <summary>
        /// Selects the item whose trimmed text equals the stored port; an unknown or null port
        /// falls back to the first item, "COM1".
        /// </summary>
        private void SetPort(string port)
        {
            bool found = false;
            for (int i = 0; i < this.cbmachineSel.Items.Count; i++)
            {
                var item = (string)cbmachineSel.Items[i];
                if (port == item.Trim())
                {
                    cbmachineSel.SelectedIndex = i;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                cbmachineSel.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Matches the rate against the designer's list. For example, 9600 selects index 3, and a
        /// rate that is not in the list selects 115200 at index 0.
        /// </summary>
        private void SetBaudRate(int brate)
        {
            bool found = false;
            for (int i = 0; i < this.cmbbaudrateSel.Items.Count; i++)
            {
                var item = (string)cmbbaudrateSel.Items[i];
                if (brate.ToString() == item.Trim())
                {
                    cmbbaudrateSel.SelectedIndex = i;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                cmbbaudrateSel.SelectedIndex = 0;
            }
        }
        
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            try
            {
                // On a duplicate this returns without a DialogResult, so the dialog stays open and
                // the user can correct the list.
                if (!CheckList())
                    return;

                
                this._tesSetting.BaudRate = int.Parse(cmbbaudrateSel.SelectedItem as string);
                this._tesSetting.Port = cbmachineSel.SelectedItem as string;
                // Takes the rows in their on-screen order and leaves out rows without a number.
                this._tesSetting.ClearenceTemplate = GetObjects();

                this._tesSetting._Machine = (Machine)cmbMachines.SelectedItem;
                this._tesSetting.UseBarcode = checkBoxBar.Checked;
                this._tesSetting.UseVariants = checkBoxVariant.Checked;
                this._tesSetting.UseExpectedTicket = checkBoxexpectedticket.Checked;


                this._tesSetting.Autoscroll = checkBoxscroll.Checked;
                this._tesSetting.DisplayDeleteClearanceButton = checkBoxDelClear.Checked;

                this._tesSetting.PokerMachineSoftware = (string)cmbPokerMachSel.SelectedItem;
                this._tesSetting.TicketStackerNumber = cmbTSNo.SelectedIndex;

                // TicketSaveImages is written only when the authorisation allows image saving;
                // otherwise the stored value stays as it was.
                if (this._auth != null)
                {
                    if (_auth.AllowImageSaving)
                        this._tesSetting.TicketSaveImages = checkBoxImage.Checked;
                }

                // An empty text box clears the expected format file to null.
                if (!String.IsNullOrEmpty(txtExpectedFileTicket.Text))
                    this._tesSetting.ExpectedFormatFile = txtExpectedFileTicket.Text;
                else
                    this._tesSetting.ExpectedFormatFile = null;
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
                // Turns any failure while reading the controls into a Cancel result. Settings
                // assigned before the exception keep their new values.
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Returns true when any existing row's number lies inside the inclusive range. For
        /// example, rows 4 and 9 against the range 5 to 8 give false, while the range 5 to 9 gives
        /// true.
        /// </summary>
        private bool CheckItemObjWithRange(int minv, int maxv)
        {
            if (olvmno.Objects == null) 
                return false;
        foreach (object ob in olvmno.Objects)
        {
            var item = ob as SettItem;
            if (item._MachineNo >= minv && item._MachineNo <= maxv)
            {
                return true;
            }
        }

        return false;
        }

        /// <summary>
        /// Wired to the "Add Range..." button. It asks for a range and appends one unnamed row per
        /// number.
        /// </summary>
        private void btnadd_Click(object sender, EventArgs e)
        {
            var diag = new SettingsDialog();
            if (diag.ShowDialog() == DialogResult.OK)
            {
                // The first value must be strictly smaller than the second, so a range of a single
                // number is rejected.
                if (diag.ReadFirstValue() >= diag.ReadSecondValue())
                {
                    MessageBox.Show("Invalid range specified.", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (CheckItemObjWithRange(diag.ReadFirstValue(), diag.ReadSecondValue()))
                {
                    MessageBox.Show("The specified range overlape an existing range.", "Notification", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
                
                // The bounds are inclusive: a range of 3 to 6 adds rows 3, 4, 5 and 6.
                for (int i = diag.ReadFirstValue(); i < diag.ReadSecondValue()+1; i++)
                {
                    var obt = new SettItem();
                    obt.MachineNo = i;
                    obt.MachineName = String.Empty;
                    olvmno.AddObject(obt);
                }
            }
            olvmno.Refresh();
        }

        
        private List<SettItem> GetObjects()
        {
            var objList = new List<SettItem>();

            if (olvmno.Objects != null)
            {
                // Walks Items rather than the model collection, so a drag-reordered sequence is
                // saved in the order the user sees.
                foreach (OLVListItem obt in olvmno.Items)
                {
                    var item = obt.RowObject as SettItem;
                    // Skips rows numbered 0 or below, such as the unnumbered rows created by the
                    // Add and Insert buttons.
                    if (item.MachineNo <= 0)
                        continue;

                    objList.Add(item);
                }
            }

            return objList;
        }

        private void btnclearall_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to delete all items ?", "Clear All Items", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            olvmno.ClearObjects();
        }

        private void btndelte_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to delete selected item ?", "Delete Item", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            olvmno.RemoveObjects(olvmno.SelectedObjects);
        }

        private void olvmno_KeyDown(object sender, KeyEventArgs e)
        {
            // Starts a 10 ms timer instead of refreshing directly, so the refresh happens after
            // the key has been handled.
            kcconfig.Start();
        }

        private void olvmno_SelectedIndexChanged(object sender, EventArgs e)
        {
            btndelte.Enabled = olvmno.SelectedObjects.Count > 0;
            btnInsert.Enabled = olvmno.SelectedObjects.Count > 0;

            olvmno.Refresh();
        }

        private void kcconfig_Tick(object sender, EventArgs e)
        {
            // Stops the timer so it refreshes the list only once for each key event.
            kcconfig.Stop();
            olvmno.Refresh();
        }

        private void olvmno_Dropped(object sender, OlvDropEventArgs e)
        {
            // After a drag-rearrange, selects the first dragged row so it stays highlighted at its
            // new position.
            var di = (e.DataObject as OLVDataObject).ModelObjects[0] as SettItem;

            olvmno.SelectedObject = di;
        }

        public void AddMessage(MessClass message, string messageText)
        {
           // Forwards messages to the log passed to the constructor.
           this._log.AddMessage(message, messageText);
        }

        private void olvmno_MouseHover(object sender, EventArgs e)
        {
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancels only while blockClose is set. Otherwise the form closes with whatever
            // DialogResult was assigned.
            if (this.blockClose)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Scrolls to and selects the first repeated row before showing the error, so the user can
        /// see which entry to fix.
        /// </summary>
        private bool CheckList()
        {
            var stat = GetDuplicatedItemStatus();
            if (stat == -1)
            {
                this.blockClose = false;
                return true;
            }

            olvmno.TopItemIndex = stat;
            olvmno.SelectedIndex = stat;
            olvmno.Refresh();
            MessageBox.Show("There is duplicate machine number in the list.", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.blockClose = true;
            return false;
        }

        /// <summary>
        /// Returns the display index of the first row whose number already appeared earlier, or -1
        /// if there is none. For example, the numbers 3, 5, 3 give 2. Rows numbered 0 or below are
        /// ignored, so several blank rows never count as duplicates.
        /// </summary>
        private int GetDuplicatedItemStatus()
        {
            List<int> itemsproc = new List<int>();

            if (olvmno.Objects != null)
            {
                for (int i = 0; i < olvmno.Items.Count; i++)
                {
                    var item = olvmno.Items[i] as OLVListItem;

                    var row = item.RowObject as SettItem;
                    if (row._MachineNo <= 0)
                        continue;

                    if (itemsproc.Contains(row._MachineNo))
                    {
                        return i;
                    }

                    itemsproc.Add(row._MachineNo);
                }
            }
            return -1;
        }

        private void cbmachineSel_GotFocus(object sender, EventArgs e)
        {
            // Also handles the Close button's click, clearing blockClose so that a close blocked
            // earlier by a duplicate can now go through, and then closing.
            this.blockClose = false;
            this.DialogResult = DialogResult.Cancel;
        }

        private void olvmno_FormatCell(object sender, FormatCellEventArgs e)
        {
            if (e.ColumnIndex != 0)
                return;

            var mobj = e.Item.RowObject as SettItem;
            // Rows with number 0 show an empty port cell instead of "0".
            if (mobj.MachineNo == 0)
            {
                e.SubItem.Text = String.Empty;
                return;
            }
            e.SubItem.Text = mobj.MachineNo.ToString();
        }

        private void cmbMachines_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reacts only to the user's own selections, not to the assignments made in
            // Setting_Load.
            if (!cmbMachines.Focused)
                return;
            var selected = cmbMachines.SelectedItem;

            // Hides the stacker controls first, so a null selection leaves them hidden.
            this.lblBarServer.Visible = false;
            this.cmbTSNo.Visible = false;

            if (selected == null)
                return;

            var sel = (Machine)selected;
            this.ShowMachineTypeControls(sel);
        }

        private void checkBoxBar_CheckedChanged(object sender, EventArgs e)
        {
            // Recomputes visibility from the machine selected in cmbMachines, which Setting_Load
            // sets to the stored one.
            this.ShowMachineTypeControls((Machine)cmbMachines.SelectedItem);
            if (this.checkBoxBar.Focused)
            {
                // The stacker selector follows the checkbox only when the user changes the
                // checkbox; at load its enabled state comes from UseBarcode.
                this.cmbTSNo.Enabled = this.checkBoxBar.Checked;
            }
        }

        private void btnfontsel_Click(object sender, EventArgs e)
        {
            // Opens the editor modally and reads nothing back from it.
            var speDiag = new LinesEditorForm();
            speDiag.ShowDialog();
        }

       
    }
