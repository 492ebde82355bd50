using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DataEngine;
using DataEngine.SRC.DeviceFactory;
using JObjSaver;

    partial class TesterSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            BrightIdeasSoftware.HeaderStateStyle headerStateStyle1 = new BrightIdeasSoftware.HeaderStateStyle();
            BrightIdeasSoftware.HeaderStateStyle headerStateStyle2 = new BrightIdeasSoftware.HeaderStateStyle();
            BrightIdeasSoftware.HeaderStateStyle headerStateStyle3 = new BrightIdeasSoftware.HeaderStateStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TesterSettingsForm));
            this.btnSaveSettings = new System.Windows.Forms.Button();
            this.lblMachineNo = new System.Windows.Forms.Label();
            this.cbmachineSel = new System.Windows.Forms.ComboBox();
            this.cmbbaudrateSel = new System.Windows.Forms.ComboBox();
            this.lblMachineNAge = new System.Windows.Forms.Label();
            this.groupBox4 = new GenericSaveForm.Grouper();
            this.cmbTSNo = new System.Windows.Forms.ComboBox();
            this.cmbMachines = new System.Windows.Forms.ComboBox();
            this.lblBarServer = new System.Windows.Forms.Label();
            this.lblMachineNAce = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnclose = new System.Windows.Forms.Button();
            this.btnadd = new System.Windows.Forms.Button();
            this.btnclearall = new System.Windows.Forms.Button();
            this.btndelte = new System.Windows.Forms.Button();
            this.olvmno = new BrightIdeasSoftware.ObjectListView();
            this.headerFormatStyle1 = new BrightIdeasSoftware.HeaderFormatStyle();
            this.hotItemStyle1 = new BrightIdeasSoftware.HotItemStyle();
            this.groupBox1 = new GenericSaveForm.Grouper();
            this.groupBox2 = new GenericSaveForm.Grouper();
            this.checkBoxexpectedticket = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtExpectedFileTicket = new System.Windows.Forms.TextBox();
            this.checkBoxVariant = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.checkBoxscroll = new System.Windows.Forms.CheckBox();
            this.checkBoxBar = new System.Windows.Forms.CheckBox();
            this.cmbPokerMachSel = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxImage = new System.Windows.Forms.CheckBox();
            this.checkBoxDelClear = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnfontsel = new System.Windows.Forms.Button();
            this.kcconfig = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnInsert = new System.Windows.Forms.Button();
            this.lblDiags = new System.Windows.Forms.Button();
            this.chkUseMngDrive = new System.Windows.Forms.CheckBox();
            this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.MNO = new BrightIdeasSoftware.OLVColumn();
            this.Collect_name = new BrightIdeasSoftware.OLVColumn();
            this.lblMngDrive = new System.Windows.Forms.Label();
            this.groupBox4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvmno)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSaveSettings
            // 
            this.btnSaveSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveSettings.Location = new System.Drawing.Point(397, 10);
            this.btnSaveSettings.Name = "btnSaveSettings";
            this.btnSaveSettings.Size = new System.Drawing.Size(75, 23);
            this.btnSaveSettings.TabIndex = 2;
            this.btnSaveSettings.Text = "&OK";
            this.btnSaveSettings.UseVisualStyleBackColor = true;
            this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
            // 
            // lblMachineNo
            // 
            this.lblMachineNo.AutoSize = true;
            this.lblMachineNo.Location = new System.Drawing.Point(24, 41);
            this.lblMachineNo.Name = "lblMachineNo";
            this.lblMachineNo.Size = new System.Drawing.Size(26, 13);
            this.lblMachineNo.TabIndex = 3;
            this.lblMachineNo.Text = "Port";
            // 
            // cbmachineSel
            // 
            this.cbmachineSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbmachineSel.FormattingEnabled = true;
            this.cbmachineSel.Location = new System.Drawing.Point(99, 38);
            this.cbmachineSel.Name = "cbmachineSel";
            this.cbmachineSel.Size = new System.Drawing.Size(80, 21);
            this.cbmachineSel.TabIndex = 4;
            // 
            // cmbbaudrateSel
            // 
            this.cmbbaudrateSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbbaudrateSel.Enabled = false;
            this.cmbbaudrateSel.FormattingEnabled = true;
            this.cmbbaudrateSel.Items.AddRange(new object[] {
            "115200",
            "19200",
            "38400",
            "9600",
            "57600",
            "2400",
            "4800",
            "1200"});
            this.cmbbaudrateSel.Location = new System.Drawing.Point(226, 38);
            this.cmbbaudrateSel.Name = "cmbbaudrateSel";
            this.cmbbaudrateSel.Size = new System.Drawing.Size(80, 21);
            this.cmbbaudrateSel.TabIndex = 6;
            this.cmbbaudrateSel.Visible = false;
            // 
            // lblMachineNAge
            // 
            this.lblMachineNAge.AutoSize = true;
            this.lblMachineNAge.Location = new System.Drawing.Point(24, 86);
            this.lblMachineNAge.Name = "lblMachineNAge";
            this.lblMachineNAge.Size = new System.Drawing.Size(48, 13);
            this.lblMachineNAge.TabIndex = 5;
            this.lblMachineNAge.Text = "Machine type";
            // 
            // groupBox4
            // 
            this.groupBox4.BackgroundColor = System.Drawing.Color.White;
            this.groupBox4.BackgroundGradientColor = System.Drawing.Color.Gainsboro;
            this.groupBox4.BackgroundGradientMode = GenericSaveForm.Grouper.GroupBoxGradientMode.None;
            this.groupBox4.BorderColor = System.Drawing.Color.Black;
            this.groupBox4.BorderThickness = 1F;
            this.groupBox4.Controls.Add(this.lblBarServer);
            this.groupBox4.Controls.Add(this.cmbTSNo);
            this.groupBox4.Controls.Add(this.cmbMachines);
            this.groupBox4.Controls.Add(this.cbmachineSel);
            this.groupBox4.Controls.Add(this.cmbbaudrateSel);
            this.groupBox4.Controls.Add(this.lblMachineNo);
            this.groupBox4.Controls.Add(this.lblMachineNAge);
            this.groupBox4.CustomGroupBoxColor = System.Drawing.Color.White;
            this.groupBox4.GroupImage = null;
            this.groupBox4.GroupTitle = "Machine Configuration";
            this.groupBox4.Location = new System.Drawing.Point(3, 2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(20);
            this.groupBox4.PaintGroupBox = false;
            this.groupBox4.RoundCorners = 4;
            this.groupBox4.ShadowColor = System.Drawing.Color.DarkGray;
            this.groupBox4.ShadowControl = false;
            this.groupBox4.ShadowThickness = 3;
            this.groupBox4.Size = new System.Drawing.Size(595, 129);
            this.groupBox4.TabIndex = 7;
            // 
            // cmbTSNo
            // 
            this.cmbTSNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTSNo.FormattingEnabled = true;
            this.cmbTSNo.Items.AddRange(new object[] {
            "None",
            "Printer 1",
            "Printer 2"});
            this.cmbTSNo.Location = new System.Drawing.Point(317, 83);
            this.cmbTSNo.Name = "cmbTSNo";
            this.cmbTSNo.Size = new System.Drawing.Size(149, 21);
            this.cmbTSNo.TabIndex = 8;
            this.cmbTSNo.SelectedIndexChanged += new System.EventHandler((object a, System.EventArgs e) => {
                           if (!cmbTSNo.Focused)
                               return;

                           var mf = cmbTSNo.SelectedIndex;
                           _tesSetting.TicketStackerNumber = mf;
                       });
            // 
            // cmbMachines
            // 
            this.cmbMachines.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMachines.FormattingEnabled = true;
            this.cmbMachines.Items.AddRange(new object[] {
            "115200",
            "19200",
            "38400",
            "9600",
            "57600",
            "2400",
            "4800",
            "1200"});
            this.cmbMachines.Location = new System.Drawing.Point(99, 84);
            this.cmbMachines.Name = "cmbMachines";
            this.cmbMachines.Size = new System.Drawing.Size(80, 21);
            this.cmbMachines.TabIndex = 7;
            this.cmbMachines.SelectedIndexChanged += new System.EventHandler(this.cmbMachines_SelectedIndexChanged);
            // 
            // lblBarServer
            // 
            this.lblBarServer.AutoSize = true;
            this.lblBarServer.Location = new System.Drawing.Point(223, 87);
            this.lblBarServer.Name = "lblBarServer";
            this.lblBarServer.Size = new System.Drawing.Size(77, 13);
            this.lblBarServer.TabIndex = 9;
            this.lblBarServer.Text = "Ticket stacker no.";
            // 
            // lblMachineNAce
            // 
            this.lblMachineNAce.AutoSize = true;
            this.lblMachineNAce.Location = new System.Drawing.Point(405, 286);
            this.lblMachineNAce.Name = "lblMachineNAce";
            this.lblMachineNAce.Size = new System.Drawing.Size(108, 13);
            this.lblMachineNAce.TabIndex = 16;
            this.lblMachineNAce.Text = "BARCODES";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Silver;
            this.panel1.Controls.Add(this.btnclose);
            this.panel1.Controls.Add(this.btnSaveSettings);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 597);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(599, 43);
            this.panel1.TabIndex = 8;
            // 
            // btnclose
            // 
            this.btnclose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnclose.Location = new System.Drawing.Point(212, 10);
            this.btnclose.Name = "btnclose";
            this.btnclose.Size = new System.Drawing.Size(75, 23);
            this.btnclose.TabIndex = 3;
            this.btnclose.Text = "&Close";
            this.btnclose.UseVisualStyleBackColor = true;
            this.btnclose.Click += new System.EventHandler(this.cbmachineSel_GotFocus);
            // 
            // btnadd
            // 
            this.btnadd.Location = new System.Drawing.Point(312, 141);
            this.btnadd.Name = "btnadd";
            this.btnadd.Size = new System.Drawing.Size(91, 23);
            this.btnadd.TabIndex = 12;
            this.btnadd.Text = "Add";
            this.toolTip1.SetToolTip(this.btnadd, "Add a range of Coms port to print to");
            this.btnadd.UseVisualStyleBackColor = true;
            this.btnadd.Click += new System.EventHandler((object a, System.EventArgs e) => {
                           olvmno.Sorting = SortOrder.None;

                           var added = new SettItem();
                           added.MachineName = String.Empty;
                           olvmno.AddObject(added);
                           olvmno.SelectedObject = added;
                           olvmno.Refresh();

                           for (int i = 0; i < olvmno.Items.Count; i++)
                           {
                               var row = (olvmno.Items[i] as BrightIdeasSoftware.OLVListItem).RowObject as SettItem;
                               if (added.Equals(row))
                               {
                                   olvmno.TopItemIndex = i;
                                   return;
                               }
                           }
                       });
            // 
            // btnclearall
            // 
            this.btnclearall.Location = new System.Drawing.Point(312, 253);
            this.btnclearall.Name = "btnclearall";
            this.btnclearall.Size = new System.Drawing.Size(91, 23);
            this.btnclearall.TabIndex = 14;
            this.btnclearall.Text = "Clear All";
            this.btnclearall.UseVisualStyleBackColor = true;
            this.btnclearall.Click += new System.EventHandler(this.btnclearall_Click);
            // 
            // btndelte
            // 
            this.btndelte.Enabled = false;
            this.btndelte.Location = new System.Drawing.Point(312, 225);
            this.btndelte.Name = "btndelte";
            this.btndelte.Size = new System.Drawing.Size(91, 23);
            this.btndelte.TabIndex = 15;
            this.btndelte.Text = "Delete";
            this.btndelte.UseVisualStyleBackColor = true;
            this.btndelte.Click += new System.EventHandler(this.btndelte_Click);
            // 
            // olvmno
            // 
            this.olvmno.AllColumns.Add(this.MNO);
            this.olvmno.AllColumns.Add(this.Collect_name);
            this.olvmno.AllowDrop = true;
            this.olvmno.AlternateRowBackColor = System.Drawing.Color.LightGreen;
            this.olvmno.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.olvmno.BackColor = System.Drawing.Color.White;
            this.olvmno.CellEditUseWholeCell = false;
            this.olvmno.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.MNO,
            this.Collect_name});
            this.olvmno.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvmno.FullRowSelect = true;
            this.olvmno.GridLines = true;
            this.olvmno.HeaderFormatStyle = this.headerFormatStyle1;
            this.olvmno.HideSelection = false;
            this.olvmno.HotItemStyle = this.hotItemStyle1;
            this.olvmno.Location = new System.Drawing.Point(3, 132);
            this.olvmno.Name = "olvmno";
            this.olvmno.ShowGroups = false;
            this.olvmno.Size = new System.Drawing.Size(294, 464);
            this.olvmno.TabIndex = 10;
            this.olvmno.UseAlternatingBackColors = true;
            this.olvmno.UseCellFormatEvents = true;
            this.olvmno.UseCompatibleStateImageBehavior = false;
            this.olvmno.UseNotifyPropertyChanged = true;
            this.olvmno.View = System.Windows.Forms.View.Details;
            this.olvmno.Dropped += new System.EventHandler<BrightIdeasSoftware.OlvDropEventArgs>(this.olvmno_Dropped);
            this.olvmno.FormatCell += new System.EventHandler<BrightIdeasSoftware.FormatCellEventArgs>(this.olvmno_FormatCell);
            this.olvmno.SelectedIndexChanged += new System.EventHandler(this.olvmno_SelectedIndexChanged);
            this.olvmno.KeyDown += new System.Windows.Forms.KeyEventHandler(this.olvmno_KeyDown);
            this.olvmno.KeyUp += new System.Windows.Forms.KeyEventHandler((object a, System.Windows.Forms.KeyEventArgs e) => {
                           kcconfig.Start();
                       });
            this.olvmno.MouseHover += new System.EventHandler(this.olvmno_MouseHover);
            // 
            // headerFormatStyle1
            // 
            headerStateStyle1.BackColor = System.Drawing.Color.Red;
            headerStateStyle1.ForeColor = System.Drawing.Color.White;
            this.headerFormatStyle1.Hot = headerStateStyle1;
            headerStateStyle2.BackColor = System.Drawing.Color.Black;
            headerStateStyle2.ForeColor = System.Drawing.Color.Gainsboro;
            this.headerFormatStyle1.Normal = headerStateStyle2;
            headerStateStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            headerStateStyle3.ForeColor = System.Drawing.Color.White;
            headerStateStyle3.FrameColor = System.Drawing.Color.WhiteSmoke;
            headerStateStyle3.FrameWidth = 2F;
            this.headerFormatStyle1.Pressed = headerStateStyle3;
            // 
            // hotItemStyle1
            // 
            this.hotItemStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.hotItemStyle1.ForeColor = System.Drawing.Color.White;
            // 
            // groupBox1
            // 
            this.groupBox1.BackgroundColor = System.Drawing.Color.White;
            this.groupBox1.BackgroundGradientColor = System.Drawing.Color.Gainsboro;
            this.groupBox1.BackgroundGradientMode = GenericSaveForm.Grouper.GroupBoxGradientMode.None;
            this.groupBox1.BorderColor = System.Drawing.Color.Black;
            this.groupBox1.BorderThickness = 1F;
            this.groupBox1.Controls.Add(this.checkBoxImage);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.checkBoxscroll);
            this.groupBox1.Controls.Add(this.checkBoxBar);
            this.groupBox1.Controls.Add(this.cmbPokerMachSel);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.CustomGroupBoxColor = System.Drawing.Color.White;
            this.groupBox1.GroupImage = null;
            this.groupBox1.GroupTitle = "Poker Machine Model";
            this.groupBox1.Location = new System.Drawing.Point(302, 306);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(20);
            this.groupBox1.PaintGroupBox = false;
            this.groupBox1.RoundCorners = 4;
            this.groupBox1.ShadowColor = System.Drawing.Color.DarkGray;
            this.groupBox1.ShadowControl = false;
            this.groupBox1.ShadowThickness = 3;
            this.groupBox1.Size = new System.Drawing.Size(296, 289);
            this.groupBox1.TabIndex = 14;
            // 
            // groupBox2
            // 
            this.groupBox2.BackgroundColor = System.Drawing.Color.White;
            this.groupBox2.BackgroundGradientColor = System.Drawing.Color.Gainsboro;
            this.groupBox2.BackgroundGradientMode = GenericSaveForm.Grouper.GroupBoxGradientMode.None;
            this.groupBox2.BorderColor = System.Drawing.Color.Black;
            this.groupBox2.BorderThickness = 1F;
            this.groupBox2.Controls.Add(this.checkBoxexpectedticket);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.txtExpectedFileTicket);
            this.groupBox2.Controls.Add(this.checkBoxVariant);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.CustomGroupBoxColor = System.Drawing.Color.White;
            this.groupBox2.GroupImage = null;
            this.groupBox2.GroupTitle = "Ticket";
            this.groupBox2.Location = new System.Drawing.Point(10, 130);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(20);
            this.groupBox2.PaintGroupBox = false;
            this.groupBox2.RoundCorners = 4;
            this.groupBox2.ShadowColor = System.Drawing.Color.DarkGray;
            this.groupBox2.ShadowControl = false;
            this.groupBox2.ShadowThickness = 3;
            this.groupBox2.Size = new System.Drawing.Size(223, 132);
            this.groupBox2.TabIndex = 20;
            // 
            // checkBoxexpectedticket
            // 
            this.checkBoxexpectedticket.AutoSize = true;
            this.checkBoxexpectedticket.Location = new System.Drawing.Point(17, 57);
            this.checkBoxexpectedticket.Name = "checkBoxexpectedticket";
            this.checkBoxexpectedticket.Size = new System.Drawing.Size(131, 17);
            this.checkBoxexpectedticket.TabIndex = 22;
            this.checkBoxexpectedticket.Text = "Use variants format";
            this.toolTip1.SetToolTip(this.checkBoxexpectedticket, "If checked AbacusCounter software will expect tickets to be created according to " +
        "a predefined expected rule. This is to allow verificaton of clearances.");
            this.checkBoxexpectedticket.UseVisualStyleBackColor = true;
            this.checkBoxexpectedticket.Click += new System.EventHandler((object a, System.EventArgs e) => { txtExpectedFileTicket.Enabled = checkBoxVariant.Checked || checkBoxexpectedticket.Checked; button1.Enabled = checkBoxVariant.Checked || checkBoxexpectedticket.Checked; checkBoxscroll.Enabled = checkBoxVariant.Checked || checkBoxexpectedticket.Checked; });
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 21;
            this.label3.Text = "File Format";
            // 
            // txtExpectedFileTicket
            // 
            this.txtExpectedFileTicket.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtExpectedFileTicket.Location = new System.Drawing.Point(16, 103);
            this.txtExpectedFileTicket.Name = "txtExpectedFileTicket";
            this.txtExpectedFileTicket.Size = new System.Drawing.Size(100, 20);
            this.txtExpectedFileTicket.TabIndex = 20;
            this.toolTip1.SetToolTip(this.txtExpectedFileTicket, "Create a format and save it with AbacusCounter so that AbacusCounter software will" +
        " expect tickets to be created in the exact sequence. This is to allow verificato" +
        "n of clearances.");
            // 
            // checkBoxVariant
            // 
            this.checkBoxVariant.AutoSize = true;
            this.checkBoxVariant.Location = new System.Drawing.Point(17, 34);
            this.checkBoxVariant.Name = "checkBoxVariant";
            this.checkBoxVariant.Size = new System.Drawing.Size(120, 17);
            this.checkBoxVariant.TabIndex = 15;
            this.checkBoxVariant.Text = "Use expected format";
            this.toolTip1.SetToolTip(this.checkBoxVariant, "If checked AbacusCounter software will expect tickets to be created according to " +
        "a predefined expected rule. This is to allow verificaton of clearances.");
            this.checkBoxVariant.UseVisualStyleBackColor = true;
            this.checkBoxVariant.Click += new System.EventHandler((object a, System.EventArgs e) => { txtExpectedFileTicket.Enabled = checkBoxVariant.Checked || checkBoxexpectedticket.Checked; button1.Enabled = checkBoxVariant.Checked || checkBoxexpectedticket.Checked; checkBoxscroll.Enabled = checkBoxVariant.Checked || checkBoxexpectedticket.Checked; });
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(128, 101);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(78, 23);
            this.button1.TabIndex = 19;
            this.button1.Text = "Browse";
            this.toolTip1.SetToolTip(this.button1, "You need to create the format \"expected tickets format\" and then point to that sa" +
        "ved format");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler((object a, System.EventArgs e) => {
                           using (var ofd = new OpenFileDialog())
                           {
                               ofd.Filter = "format files (*.format_file)|*.format_file";
                               ofd.RestoreDirectory = true; 
                               if (ofd.ShowDialog() == DialogResult.OK)
                               {
                                   var fileName = Path.GetFileName(ofd.FileName);
                                   var fileO = Path.Combine(Application.StartupPath, fileName);
                                   if (!string.Equals(Path.GetFullPath(ofd.FileName), Path.GetFullPath(fileO), StringComparison.OrdinalIgnoreCase))
                                       System.IO.File.Copy(ofd.FileName, fileO,true);
                                   txtExpectedFileTicket.Text = Path.GetFileNameWithoutExtension(ofd.FileName);
                               }
                           }
                       });
            // 
            // checkBoxscroll
            // 
            this.checkBoxscroll.AutoSize = true;
            this.checkBoxscroll.Location = new System.Drawing.Point(27, 268);
            this.checkBoxscroll.Name = "checkBoxscroll";
            this.checkBoxscroll.Size = new System.Drawing.Size(75, 17);
            this.checkBoxscroll.TabIndex = 19;
            this.checkBoxscroll.Text = "Autoscroll";
            this.toolTip1.SetToolTip(this.checkBoxscroll, "Scroll view to last opened ticket after each clearance. Note, you must select eith" +
        "er \'Use Variant Format\' or \'Use Expected Format\' to switch of this display");
            this.checkBoxscroll.UseVisualStyleBackColor = true;
            // 
            // checkBoxBar
            // 
            this.checkBoxBar.AutoSize = true;
            this.checkBoxBar.Location = new System.Drawing.Point(27, 80);
            this.checkBoxBar.Name = "checkBoxBar";
            this.checkBoxBar.Size = new System.Drawing.Size(148, 17);
            this.checkBoxBar.TabIndex = 14;
            this.checkBoxBar.Text = "Use barcode ticket printer";
            this.toolTip1.SetToolTip(this.checkBoxBar, "When this is switched off, the application will print as normal cash tickets devi" +
        "ce");
            this.checkBoxBar.UseVisualStyleBackColor = true;
            this.checkBoxBar.CheckedChanged += new System.EventHandler(this.checkBoxBar_CheckedChanged);
            // 
            // cmbPokerMachSel
            // 
            this.cmbPokerMachSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPokerMachSel.FormattingEnabled = true;
            this.cmbPokerMachSel.Items.AddRange(new object[] {
            "-- Default",
            "Poker",
            "- info - Auto sends Z-Report and resets cents, ( for ZIN part still declare machi" +
                "ne info and press z-report on machine touch screen each session )",
            "CNItalia D78",
            "CNItalia D78 - Cash-In/ Ticket payment only",
            "Dacminds Toutsen - info - same protocol as Casino Cash Machine",
            "Dacminds Glow - No Barcode info - same protocol as  Casino Cash Machine",
            "Dacminds Cheetah - No Barcode",
            "Concordia",
            "Banapay X1 Disable Z Report",
            "Banapay X1",
            "Banapay/Sembapay Z-Report Keys only",
            "Bluechip One",
            "Bluechip One AccountingPort",
            "Kiosk Netherlands",
            "AdmiralKiosk",
            "Cashlink Inova X",
            "VTS Technology Z-Report Manual",
            "VTS Technology Z-Report Auto",
            "PayTech SBT",
            "PayTech SBT CashBooks Echo",
            "PayTech SBT CashBooks Vega",
            "Adacash",
            "Casino Cash Machine",
            "Slingobank"});
            this.cmbPokerMachSel.Location = new System.Drawing.Point(27, 48);
            this.cmbPokerMachSel.Name = "cmbPokerMachSel";
            this.cmbPokerMachSel.Size = new System.Drawing.Size(159, 21);
            this.cmbPokerMachSel.TabIndex = 4;
            this.toolTip1.SetToolTip(this.cmbPokerMachSel, "If you use other poker slot machine besides the default machines that come with A" +
        "bacus. Please select the appropriate option here.");
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(48, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(124, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Poker machine Model";
            // 
            // checkBoxImage
            // 
            this.checkBoxImage.AutoSize = true;
            this.checkBoxImage.Location = new System.Drawing.Point(27, 103);
            this.checkBoxImage.Name = "checkBoxImage";
            this.checkBoxImage.Size = new System.Drawing.Size(121, 17);
            this.checkBoxImage.TabIndex = 21;
            this.checkBoxImage.Text = "Save";
            this.toolTip1.SetToolTip(this.checkBoxImage, "Saving of image to local disk upon ticket validation.");
            this.checkBoxImage.UseVisualStyleBackColor = true;
            // 
            // checkBoxDelClear
            // 
            this.checkBoxDelClear.AutoSize = true;
            this.checkBoxDelClear.Location = new System.Drawing.Point(309, 284);
            this.checkBoxDelClear.Name = "checkBoxDelClear";
            this.checkBoxDelClear.Size = new System.Drawing.Size(60, 17);
            this.checkBoxDelClear.TabIndex = 15;
            this.checkBoxDelClear.Text = "Display Button";
            this.checkBoxDelClear.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Red;
            this.label1.Location = new System.Drawing.Point(361, 286);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "SPOT ";
            // 
            // btnfontsel
            // 
            this.btnfontsel.Location = new System.Drawing.Point(422, 141);
            this.btnfontsel.Name = "btnfontsel";
            this.btnfontsel.Size = new System.Drawing.Size(91, 23);
            this.btnfontsel.TabIndex = 18;
            this.btnfontsel.Text = "&Special";
            this.toolTip1.SetToolTip(this.btnfontsel, "Add a range of Coms port to print to");
            this.btnfontsel.UseVisualStyleBackColor = true;
            this.btnfontsel.Click += new System.EventHandler(this.btnfontsel_Click);
            // 
            // kcconfig
            // 
            this.kcconfig.Interval = 10;
            this.kcconfig.Tick += new System.EventHandler(this.kcconfig_Tick);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // btnInsert
            // 
            this.btnInsert.Enabled = false;
            this.btnInsert.Location = new System.Drawing.Point(312, 197);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(91, 23);
            this.btnInsert.TabIndex = 17;
            this.btnInsert.Text = "Insert";
            this.toolTip1.SetToolTip(this.btnInsert, "Add a range of Coms port to print to");
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler((object a, System.EventArgs e) => {
                           if (olvmno.SelectedObjects.Count == 0)
                               return;

                           var slind = olvmno.SelectedIndex;

                           var ins = new SettItem();
                           ins.MachineName = String.Empty;
                           var o = new List<SettItem>();
                           o.Add(ins);
                           olvmno.InsertObjects(slind, o);
                           olvmno.SelectedObject = ins;
                       });
            // 
            // lblDiags
            // 
            this.lblDiags.Location = new System.Drawing.Point(312, 169);
            this.lblDiags.Name = "lblDiags";
            this.lblDiags.Size = new System.Drawing.Size(91, 23);
            this.lblDiags.TabIndex = 13;
            this.lblDiags.Text = "Add Range...";
            this.toolTip1.SetToolTip(this.lblDiags, "Add a range of Coms port to print to");
            this.lblDiags.UseVisualStyleBackColor = true;
            this.lblDiags.Click += new System.EventHandler(this.btnadd_Click);
            // 
            // chkUseMngDrive
            // 
            this.chkUseMngDrive.AutoSize = true;
            this.chkUseMngDrive.Location = new System.Drawing.Point(417, 257);
            this.chkUseMngDrive.Name = "chkUseMngDrive";
            this.chkUseMngDrive.Size = new System.Drawing.Size(116, 17);
            this.chkUseMngDrive.TabIndex = 19;
            this.chkUseMngDrive.Text = "Use network mng drive";
            this.toolTip1.SetToolTip(this.chkUseMngDrive, "Use a mapped network drive.");
            this.chkUseMngDrive.UseVisualStyleBackColor = true;
            this.chkUseMngDrive.CheckedChanged += new System.EventHandler((object a, System.EventArgs e) => {
                           var ch = a as CheckBox;
                           if (!ch.Focused)
                               return;
                           var obj = BaseSettings<AbacusAppGeneralSettings>.Instance();
                           this.lblMngDrive.Text = string.Empty;
                           if (ch.Checked)
                           {
                               using (var dw = new DriveSelectionForm())
                               {
                                   if (dw.ShowDialog() == DialogResult.OK && dw.GetSelectedDrive() != null)
                                   {
                                       var d = dw.GetSelectedDrive();
                                       obj.NetworkMappedDrive = d.Name;
                                       obj.Save();
                                       this.lblMngDrive.Text = d.Name;
                                   }
                                   else
                                       ch.Checked = false;
                               }
                           }
                           else
                           {
                               obj.NetworkMappedDrive = null;
                               obj.Save();
                           }
                       });
            // 
            // toolTip2
            // 
            this.toolTip2.IsBalloon = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "text files (*.txt)|*.txt";
            this.openFileDialog1.RestoreDirectory = true;
            // 
            // MNO
            // 
            this.MNO.AspectName = "MachineNo";
            this.MNO.AspectToStringFormat = "";
            this.MNO.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.MNO.Text = "Port";
            this.MNO.Width = 45;
            // 
            // Collect_name
            // 
            this.Collect_name.AspectName = "MachineName";
            this.Collect_name.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Collect_name.Text = "Machine Name Alias";
            this.Collect_name.Width = 161;
            // 
            // lblMngDrive
            // 
            this.lblMngDrive.AutoSize = true;
            this.lblMngDrive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMngDrive.Location = new System.Drawing.Point(538, 258);
            this.lblMngDrive.Name = "lblMngDrive";
            this.lblMngDrive.Size = new System.Drawing.Size(14, 13);
            this.lblMngDrive.TabIndex = 20;
            this.lblMngDrive.Text = "P:";
            // 
            // TesterSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnclose;
            this.ClientSize = new System.Drawing.Size(599, 640);
            this.Controls.Add(this.lblMngDrive);
            this.Controls.Add(this.chkUseMngDrive);
            this.Controls.Add(this.btnfontsel);
            this.Controls.Add(this.btnInsert);
            this.Controls.Add(this.lblMachineNAce);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkBoxDelClear);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btndelte);
            this.Controls.Add(this.btnclearall);
            this.Controls.Add(this.lblDiags);
            this.Controls.Add(this.btnadd);
            this.Controls.Add(this.olvmno);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox4);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(615, 679);
            this.MinimumSize = new System.Drawing.Size(615, 679);
            this.Name = "Setting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AbacusCounter Configuration";
            this.Load += new System.EventHandler(this.Setting_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvmno)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSaveSettings;
        private System.Windows.Forms.Label lblMachineNo;
        private System.Windows.Forms.ComboBox cbmachineSel;

        private System.Windows.Forms.ComboBox cmbbaudrateSel;
        private System.Windows.Forms.Label lblMachineNAge;
        private GenericSaveForm.Grouper groupBox4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnclose;
        private System.Windows.Forms.Button btnadd;
        private System.Windows.Forms.Button btnclearall;
        private System.Windows.Forms.Button btndelte;
        private BrightIdeasSoftware.ObjectListView olvmno;
        private BrightIdeasSoftware.HeaderFormatStyle headerFormatStyle1;
        private BrightIdeasSoftware.HotItemStyle hotItemStyle1;
        private GenericSaveForm.Grouper groupBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox checkBoxscroll;
        private System.Windows.Forms.CheckBox checkBoxBar;
        private System.Windows.Forms.ComboBox cmbPokerMachSel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxDelClear;
        private System.Windows.Forms.CheckBox checkBoxVariant;
        private System.Windows.Forms.CheckBox checkBoxImage;
        private System.Windows.Forms.Label lblMachineNAce;
        private System.Windows.Forms.Timer kcconfig;
        private System.Windows.Forms.ComboBox cmbMachines;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Label lblBarServer;
        private System.Windows.Forms.ComboBox cmbTSNo;
        private System.Windows.Forms.Button lblDiags;
        private System.Windows.Forms.Button btnfontsel;
        private System.Windows.Forms.CheckBox chkUseMngDrive;
        private System.Windows.Forms.ToolTip toolTip2;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private GenericSaveForm.Grouper groupBox2;
        private System.Windows.Forms.CheckBox checkBoxexpectedticket;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtExpectedFileTicket;
        private BrightIdeasSoftware.OLVColumn MNO;
        private BrightIdeasSoftware.OLVColumn Collect_name;
        private System.Windows.Forms.Label lblMngDrive;
    }
