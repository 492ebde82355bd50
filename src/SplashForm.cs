using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

public sealed class SplashForm : Form
{
	private DateTime startTime;

	private bool closePending;

	private IContainer components;

	private GradientPanel gradientPanel;

	private ProgressBar progressBar;

	internal Label footerLabel;

	private Label titleLabel;

	private Label subtitleLabel;

	private Label logoLabel;

	private Timer closeTimer;

	private Label versionLabel;

	private Label versionCaptionLabel;

	private LinkLabel linkLabel;

	private Label copyrightLabel;

	/// <summary>
	/// Countdown length in seconds; with 3.0 the bar reaches zero about three seconds after Load.
	/// </summary>
	private double durationSeconds = 3.0;

	public SplashForm()
	{
		InitializeComponent();
		// GetCallingAssembly gives the version of the assembly whose code calls this constructor.
		string version = Assembly.GetCallingAssembly().GetName().Version.ToString();
		ShowVersion(version);
	}

	public void ShowVersion(string version)
	{
		versionLabel.Text = version;
		try
		{
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
			copyrightLabel.Text = versionInfo.LegalCopyright;
		}
		catch (Exception)
		{
		}
	}

	private void CloseTimer_Tick(object sender, EventArgs e)
	{
		if (closePending)
		{
			Close();
			return;
		}
		TimeSpan timeSpan = DateTime.Now - startTime;
		double elapsedShare = timeSpan.TotalSeconds / durationSeconds;
		double elapsedPercent = elapsedShare * 100.0;
		if (elapsedPercent < 100.0)
		{
			// The bar shows the remaining share of the duration: 1.5 s into a 3 s run gives 50
			// percent elapsed and a value of 50.
			progressBar.Value = 100 - (int)elapsedPercent;
			return;
		}
		progressBar.Value = 0;
		Refresh();
		// Stopping and restarting at 1000 ms resets the countdown, so the empty bar stays visible
		// for a full second before the next tick sees closePending and closes.
		closePending = true;
		closeTimer.Interval = 1000;
		closeTimer.Stop();
		closeTimer.Start();
	}

	private void SplashForm_Load(object sender, EventArgs e)
	{
		// The countdown is timed from Load, not from construction, and ticks at the Timer's
		// default 100 ms interval.
		startTime = DateTime.Now;
		closeTimer.Start();
	}

	private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		try
		{
			linkLabel.LinkVisited = true;
			// Any exception from starting the link text is ignored.
			Process.Start(linkLabel.Text);
		}
		catch (Exception)
		{
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new Container();
		ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(SplashForm));
		closeTimer = new Timer(components);
		gradientPanel = new GradientPanel();
		copyrightLabel = new Label();
		linkLabel = new LinkLabel();
		versionLabel = new Label();
		versionCaptionLabel = new Label();
		logoLabel = new Label();
		subtitleLabel = new Label();
		titleLabel = new Label();
		footerLabel = new Label();
		progressBar = new ProgressBar();
		gradientPanel.SuspendLayout();
		SuspendLayout();
		closeTimer.Tick += new EventHandler(CloseTimer_Tick);
		gradientPanel.BackColor = SystemColors.Control;
		gradientPanel.BorderStyle = BorderStyle.FixedSingle;
		gradientPanel.Controls.Add(copyrightLabel);
		gradientPanel.Controls.Add(linkLabel);
		gradientPanel.Controls.Add(versionLabel);
		gradientPanel.Controls.Add(versionCaptionLabel);
		gradientPanel.Controls.Add(logoLabel);
		gradientPanel.Controls.Add(subtitleLabel);
		gradientPanel.Controls.Add(titleLabel);
		gradientPanel.Controls.Add(footerLabel);
		gradientPanel.Controls.Add(progressBar);
		gradientPanel.Dock = DockStyle.Fill;
		gradientPanel.SetStartColor(Color.Gray);
		gradientPanel.SetGradientMode(LinearGradientMode.Horizontal);
		gradientPanel.Location = new Point(0, 0);
		gradientPanel.Name = StringLookup.db(-1592512823);
		gradientPanel.SetEndColor(Color.White);
		gradientPanel.Size = new Size(528, 262);
		gradientPanel.TabIndex = 0;
		gradientPanel.SetDrawGradient(true);
		copyrightLabel.AutoSize = true;
		copyrightLabel.BackColor = Color.Transparent;
		copyrightLabel.Font = new Font(StringLookup.db(-1592514316), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
		copyrightLabel.Location = new Point(270, 155);
		copyrightLabel.Name = StringLookup.db(-1592522254);
		copyrightLabel.Size = new Size(169, 17);
		copyrightLabel.TabIndex = 60;
		copyrightLabel.Text = StringLookup.db(-1592522276);
		linkLabel.AutoSize = true;
		linkLabel.Location = new Point(260, 217);
		linkLabel.Name = StringLookup.db(-1592522434);
		linkLabel.Size = new Size(133, 13);
		linkLabel.TabIndex = 59;
		linkLabel.TabStop = true;
		linkLabel.Text = StringLookup.db(-1592522481);
		linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(LinkLabel_LinkClicked);
		versionLabel.AutoSize = true;
		versionLabel.BackColor = Color.Transparent;
		versionLabel.Font = new Font(StringLookup.db(-1592514316), 26f, FontStyle.Regular, GraphicsUnit.Point, 0);
		versionLabel.Location = new Point(306, 98);
		versionLabel.Name = StringLookup.db(-1592522479);
		versionLabel.Size = new Size(123, 39);
		versionLabel.TabIndex = 58;
		versionLabel.Text = StringLookup.db(-1592522371);
		versionCaptionLabel.AutoSize = true;
		versionCaptionLabel.BackColor = Color.Transparent;
		versionCaptionLabel.Font = new Font(StringLookup.db(-1592514316), 20f, FontStyle.Regular, GraphicsUnit.Point, 0);
		versionCaptionLabel.Location = new Point(268, 104);
		versionCaptionLabel.Name = StringLookup.db(-1592513017);
		versionCaptionLabel.Size = new Size(32, 31);
		versionCaptionLabel.TabIndex = 57;
		versionCaptionLabel.Text = StringLookup.db(-1592522417);
		logoLabel.AutoSize = true;
		logoLabel.BackColor = Color.Transparent;
		logoLabel.Font = new Font(StringLookup.db(-1592522425), 39.75f, FontStyle.Italic, GraphicsUnit.Point, 0);
		logoLabel.Location = new Point(23, 35);
		logoLabel.Name = StringLookup.db(-1592513232);
		logoLabel.Size = new Size(181, 57);
		logoLabel.TabIndex = 55;
		logoLabel.Text = StringLookup.db(-1592522580);
		subtitleLabel.AutoSize = true;
		subtitleLabel.BackColor = Color.Transparent;
		subtitleLabel.Font = new Font(StringLookup.db(-1592515675), 11f, FontStyle.Italic, GraphicsUnit.Point, 0);
		subtitleLabel.ForeColor = Color.Maroon;
		subtitleLabel.Location = new Point(11, 92);
		subtitleLabel.Name = StringLookup.db(-1592515664);
		subtitleLabel.Size = new Size(205, 20);
		subtitleLabel.TabIndex = 54;
		subtitleLabel.Text = StringLookup.db(-1592515707);
		titleLabel.AutoSize = true;
		titleLabel.BackColor = Color.Transparent;
		titleLabel.Font = new Font(StringLookup.db(-1592522591), 39.75f, FontStyle.Italic, GraphicsUnit.Point, 0);
		titleLabel.Location = new Point(240, 27);
		titleLabel.Name = StringLookup.db(-1592513275);
		titleLabel.Size = new Size(275, 64);
		titleLabel.TabIndex = 31;
		titleLabel.Text = StringLookup.db(-1592513258);
		footerLabel.BackColor = Color.WhiteSmoke;
		footerLabel.Dock = DockStyle.Bottom;
		footerLabel.ForeColor = Color.Black;
		footerLabel.Location = new Point(0, 200);
		footerLabel.Margin = new Padding(0);
		footerLabel.Name = StringLookup.db(-1592513334);
		footerLabel.Padding = new Padding(4);
		footerLabel.Size = new Size(526, 52);
		footerLabel.TabIndex = 29;
		footerLabel.Text = componentResourceManager.GetString(StringLookup.db(-1592522573));
		progressBar.Dock = DockStyle.Bottom;
		progressBar.Location = new Point(0, 252);
		progressBar.Name = StringLookup.db(-1592522623);
		progressBar.Size = new Size(526, 8);
		progressBar.TabIndex = 0;
		progressBar.Value = 100;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		ClientSize = new Size(528, 262);
		ControlBox = false;
		Controls.Add(gradientPanel);
		FormBorderStyle = FormBorderStyle.None;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = StringLookup.db(-1592522516);
		ShowIcon = false;
		ShowInTaskbar = false;
		SizeGripStyle = SizeGripStyle.Hide;
		StartPosition = FormStartPosition.CenterScreen;
		Text = StringLookup.db(-1592522516);
		TopMost = true;
		Load += new EventHandler(SplashForm_Load);
		gradientPanel.ResumeLayout(false);
		gradientPanel.PerformLayout();
		ResumeLayout(false);
	}
}
