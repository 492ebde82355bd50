using System;
using System.Drawing;
using System.Windows.Forms;
using SBProtocol;

public sealed class CommandForm : Form
{

	#region Constructors

	public CommandForm() : this(null)
	{
	}

	public CommandForm(SBProtocol.SerComms c)
	{
		comms = c;
		InitializeComponent();
	}

	#endregion

	#region Events

	private void btnStart_Click(object sender, EventArgs e)
	{
		comms.BaudRate = 57600;
		SBProtocol.Result_Request cmd = new SBProtocol.Result_Request
		{
			Param = SBProtocol.Result_Request.FUNC.If_Trying_Compare_NVRAM
		};
		comms.SendCommand(cmd);
	}

	private void btnLedsOff_Click(object sender, EventArgs e)
	{
		comms.BaudRate = 57600;
		Device_Set_Live cmd = new Device_Set_Live
		{
			Param = Device_Set_Live.FUNC.leds_off
		};
		comms.SendCommand(cmd);
	}

	private void btnResultClear_Click(object sender, EventArgs e)
	{
		SBProtocol.Result_Clear cmd = new SBProtocol.Result_Clear();
		cmd.Param = Result_Clear.FUNC.nvram;
		comms.SendCommand(cmd);
	}

	private void btnCommandMode_Click(object sender, EventArgs e)
	{
		comms.BaudRate = 57600;
		Device_Set_Live cmd = new Device_Set_Live
		{
			Param = Device_Set_Live.FUNC.side_tower_boka_info
		};
		comms.SendCommand(cmd);
	}
	#endregion
	#region Imports
	#endregion

	#region public functions
	#endregion
	#region Private Functions
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
                components.Dispose();
		}
		base.Dispose(disposing);

	}

	private void InitializeComponent()
	{
		this.chkComm = new CheckBox();
		this.btnRequestStop = new Button();
		this.btnResultRequest = new Button();
		this.btnStart = new Button();
		this.btnLedsOn = new Button();
		this.btnLedsOff = new Button();
		this.btnResultClear = new Button();
		this.btnCommandMode = new Button();
		this.SuspendLayout();
		//
		//chkComm
		//
		this.chkComm.AutoSize = true;
		this.chkComm.Location = new Point(23, 206);
		this.chkComm.Name = StringLookup.db(-1592516361);
		this.chkComm.Size = new Size(50, 17);
		this.chkComm.TabIndex = 59;
		this.chkComm.Text = StringLookup.db(-1592516413);
		this.chkComm.UseVisualStyleBackColor = true;
		this.chkComm.Click += (sender, e) =>
		{
			this.comms.BaudRate = this.chkComm.Checked ? 9600 : 57600;
		};
		//
		//btnRequestStop
		//
		this.btnRequestStop.Location = new Point(23, 177);
		this.btnRequestStop.Name = StringLookup.db(-1592516394);
		this.btnRequestStop.Size = new Size(97, 23);
		this.btnRequestStop.TabIndex = 58;
		this.btnRequestStop.Text = StringLookup.db(-1592516574);
		this.btnRequestStop.UseVisualStyleBackColor = true;
		this.btnRequestStop.Click += (sender, e) =>
		{
		};
		//
		//btnResultRequest
		//
		this.btnResultRequest.Location = new Point(23, 119);
		this.btnResultRequest.Name = StringLookup.db(-1592516553);
		this.btnResultRequest.Size = new Size(108, 23);
		this.btnResultRequest.TabIndex = 57;
		this.btnResultRequest.Text = StringLookup.db(-1592516582);
		this.btnResultRequest.UseVisualStyleBackColor = true;
		
		this.btnResultRequest.Click += (sender, e) =>
		{
			this.comms.BaudRate = 57600;
			SBProtocol.Result_Request cmd = new SBProtocol.Result_Request
			{
				Param = SBProtocol.Result_Request.FUNC.continue_job
			};
			this.comms.SendCommand(cmd);
		};
		
		//
		//btnStart
		//
		this.btnStart.Location = new Point(23, 32);
		this.btnStart.Name = StringLookup.db(-1592516506);
		this.btnStart.Size = new Size(97, 23);
		this.btnStart.TabIndex = 56;
		this.btnStart.Text = StringLookup.db(-1592516534);
		this.btnStart.UseVisualStyleBackColor = true;
		this.btnStart.Click += new EventHandler(btnStart_Click);
		//
		//btnLedsOn
		//
		this.btnLedsOn.Location = new Point(23, 90);
		this.btnLedsOn.Name = StringLookup.db(-1592516521);
		this.btnLedsOn.Size = new Size(97, 23);
		this.btnLedsOn.TabIndex = 55;
		this.btnLedsOn.Text = StringLookup.db(-1592514628);
		this.btnLedsOn.UseVisualStyleBackColor = true;
		
		this.btnLedsOn.Click += (sender, e) =>
		{
			this.comms.BaudRate = 57600;
			SBProtocol.Start_Stop cmd = new SBProtocol.Start_Stop();
			this.comms.SendCommand(cmd);
		};
		
		//
		//btnLedsOff
		//
		this.btnLedsOff.Location = new Point(23, 61);
		this.btnLedsOff.Name = StringLookup.db(-1592514678);
		this.btnLedsOff.Size = new Size(97, 23);
		this.btnLedsOff.TabIndex = 54;
		this.btnLedsOff.Text = StringLookup.db(-1592514661);
		this.btnLedsOff.UseVisualStyleBackColor = true;
		this.btnLedsOff.Click += new EventHandler(btnLedsOff_Click);
		//
		//btnResultClear
		//
		this.btnResultClear.Location = new Point(23, 148);
		this.btnResultClear.Name = StringLookup.db(-1592514582);
		this.btnResultClear.Size = new Size(108, 23);
		this.btnResultClear.TabIndex = 60;
		this.btnResultClear.Text = StringLookup.db(-1592514573);
		this.btnResultClear.UseVisualStyleBackColor = true;
		this.btnResultClear.Click += new EventHandler(btnResultClear_Click);
		//
		//btnCommandMode
		//
		this.btnCommandMode.Location = new Point(23, 229);
		this.btnCommandMode.Name = StringLookup.db(-1592514599);
		this.btnCommandMode.Size = new Size(97, 23);
		this.btnCommandMode.TabIndex = 61;
		this.btnCommandMode.Text = StringLookup.db(-1592514782);
		this.btnCommandMode.UseVisualStyleBackColor = true;
		this.btnCommandMode.Click += new EventHandler(btnCommandMode_Click);
		//
		//Debug
		//
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(190, 344);
		base.Controls.Add(this.btnCommandMode);
        base.Controls.Add(this.btnResultClear);
        base.Controls.Add(this.chkComm);
        base.Controls.Add(this.btnRequestStop);
        base.Controls.Add(this.btnResultRequest);
        base.Controls.Add(this.btnStart);
        base.Controls.Add(this.btnLedsOn);
        base.Controls.Add(this.btnLedsOff);
        base.Name = StringLookup.db(-1592514764);
		this.Text = StringLookup.db(-1592514812);
		this.TopMost = true;
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion
	#region Variables
	private SBProtocol.SerComms comms;
	private System.ComponentModel.IContainer components;
	private CheckBox chkComm;
	private Button btnRequestStop;
	private Button btnResultRequest;
	private Button btnStart;
	private Button btnLedsOn;
	private Button btnLedsOff;
	private Button btnResultClear;
	private Button btnCommandMode;
	#endregion
}
