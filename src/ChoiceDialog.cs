/*
 * Modal dialog that records which ClearanceAction the user picked. Each button stores its action
 * on click and closes the form through its DialogResult. The open-existing button has no handler
 * and is also the CancelButton, so it, Esc and the close box all leave the default choice with
 * DialogResult.Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shows four stacked buttons. After ShowDialog returns, the caller reads GetSelectedChoice, which
/// returns whatever the clicked button's handler last wrote into the shared choice field. The
/// resume, more-detail and new-job buttons close the form with DialogResult.OK.
/// </summary>
public sealed class ChoiceDialog : Form
{
	#region Constructors
	/// <summary>
	/// Default kept when the dialog closes without another button being clicked.
	/// </summary>
	private ClearanceAction choice = ClearanceAction.OpenExistingJob;
	
	public ChoiceDialog() : this(false)
	{
	}

	public ChoiceDialog(bool hideResume)
	{
		this.hideResume = hideResume;
		// This must run before the hide check, because btnRes is created here.
		InitializeComponent();
		// The hidden resume button keeps its place, so its slot stays empty in the fixed layout.
		if (this.hideResume)
		{
			btnRes.Visible = false;
		}
	}
	#endregion
	#region Imports
	#endregion

	#region public functions
	/// <summary>
	/// Gives OpenExistingJob whenever the result is Cancel, since no handler changes choice on that
	/// path.
	/// </summary>
	public ClearanceAction GetSelectedChoice()
	{
		return choice;
	}
	#endregion
	#region Private Functions
	private void btnMoreDetail_Click(object sender, EventArgs e)
	{
		choice = ClearanceAction.MoreDetail;
	}
	/// <summary>
	/// The container owns the tooltip. The buttons are disposed through Controls by the base call.
	/// </summary>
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
		this.components = new System.ComponentModel.Container();
		this.tinfo = new System.Windows.Forms.ToolTip(this.components);
		this.btnOpenExistingJob = new System.Windows.Forms.Button();
		this.btnRes = new System.Windows.Forms.Button();
		this.btnMoreDetail = new System.Windows.Forms.Button();
		this.btnNewJob = new System.Windows.Forms.Button();
		
		this.SuspendLayout();
		//
		//tinfo
		//
		this.tinfo.IsBalloon = true;
		//
		//btnOpenExistingJob
		//
		this.btnOpenExistingJob.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
		this.btnOpenExistingJob.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnOpenExistingJob.Font = new System.Drawing.Font(StringLookup.db(-1592514316), 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btnOpenExistingJob.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.btnOpenExistingJob.Image = ImageResources.GetOpenExistingJobBitmap();
		this.btnOpenExistingJob.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.btnOpenExistingJob.Location = new System.Drawing.Point(12, 170);
		this.btnOpenExistingJob.Name = StringLookup.db(-1592516022);
		this.btnOpenExistingJob.Size = new System.Drawing.Size(177, 35);
		this.btnOpenExistingJob.TabIndex = 4;
		this.btnOpenExistingJob.Text = StringLookup.db(-1592516010);
		this.tinfo.SetToolTip(this.btnOpenExistingJob, StringLookup.db(-1592518419));
		this.btnOpenExistingJob.UseVisualStyleBackColor = true;
		//
		//ResButton
		//
		this.btnRes.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
		this.btnRes.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnRes.Font = new System.Drawing.Font(StringLookup.db(-1592514316), 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btnRes.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.btnRes.Image = ImageResources.GetResumeBitmap();
		this.btnRes.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.btnRes.Location = new System.Drawing.Point(12, 118);
		this.btnRes.Name = StringLookup.db(-1592518451);
		this.btnRes.Size = new System.Drawing.Size(177, 35);
		this.btnRes.TabIndex = 5;
		this.btnRes.Text = StringLookup.db(-1592518611);
		this.tinfo.SetToolTip(this.btnRes, StringLookup.db(-1592518603));
		this.btnRes.UseVisualStyleBackColor = true;
		this.btnRes.Click += (sender, e) =>
		{
			choice = ClearanceAction.Resume;
		};
		//
		//btnMoreDetail
		//
		this.btnMoreDetail.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
		this.btnMoreDetail.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnMoreDetail.Font = new System.Drawing.Font(StringLookup.db(-1592514316), 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btnMoreDetail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.btnMoreDetail.Image = ImageResources.GetMoreDetailBitmap();
		this.btnMoreDetail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.btnMoreDetail.Location = new System.Drawing.Point(12, 66);
		this.btnMoreDetail.Name = StringLookup.db(-1592518549);
		this.btnMoreDetail.Size = new System.Drawing.Size(177, 35);
		this.btnMoreDetail.TabIndex = 3;
		this.btnMoreDetail.Text = StringLookup.db(-1592518542);
		this.tinfo.SetToolTip(this.btnMoreDetail, StringLookup.db(-1592518590));
		this.btnMoreDetail.UseVisualStyleBackColor = true;
		this.btnMoreDetail.Click += new System.EventHandler(btnMoreDetail_Click);
		//
		//btnNewJob
		//
		this.btnNewJob.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
		this.btnNewJob.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnNewJob.Font = new System.Drawing.Font(StringLookup.db(-1592514316), 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.btnNewJob.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.btnNewJob.Image = ImageResources.GetNewJobBitmap();
		this.btnNewJob.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.btnNewJob.Location = new System.Drawing.Point(12, 14);
		this.btnNewJob.Name = StringLookup.db(-1592516702);
		this.btnNewJob.Size = new System.Drawing.Size(177, 35);
		this.btnNewJob.TabIndex = 0;
		this.btnNewJob.Text = StringLookup.db(-1592516685);
		this.tinfo.SetToolTip(this.btnNewJob, StringLookup.db(-1592516727));
		this.btnNewJob.UseVisualStyleBackColor = true;
		this.btnNewJob.Click += (sender, e) =>
		{
			choice = ClearanceAction.NewJob;
		};
		//
		//FNewJobPrompt
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.Silver;
		this.CancelButton = this.btnOpenExistingJob;
		this.ClientSize = new System.Drawing.Size(203, 223);
		this.Controls.Add(this.btnRes);
        this.Controls.Add(this.btnOpenExistingJob);
        this.Controls.Add(this.btnMoreDetail);
        this.Controls.Add(this.btnNewJob);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
		this.Name = StringLookup.db(-1592516634);
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = StringLookup.db(-1592516622);
		this.ResumeLayout(false);
	}
	#endregion
	#region Variables
	private bool hideResume;
	
	private System.ComponentModel.IContainer components;
	
	private Button btnNewJob;
	
	private Button btnMoreDetail;
	
	private Button btnOpenExistingJob;
	private ToolTip tinfo;
	private Button btnRes;
	#endregion
}
