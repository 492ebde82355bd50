/*
 * Lists mapped network drives in a dialog, lets the user pick one, and tests whether a file can be
 * written to it. The constructor preselects the drive stored in the shared
 * AbacusAppGeneralSettings instance. The OK button copies the choice into selectedDrive for
 * GetSelectedDrive. Static helpers read the same setting to check that the drive is still mapped
 * and to build the settings file path, falling back to the start-up folder.
 */
using AbacusApp.Properties;
using DataEngine.SRC.DeviceFactory;
using JObjSaver;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

public sealed class DriveSelectionForm : Form
{
	private DriveInfo selectedDrive;

	private IContainer components;

	private ComboBox driveComboBox;

	private Button okButton;

	private Button cancelButton;

	private Button testButton;

	public DriveSelectionForm()
	{
		InitializeComponent();
		driveComboBox.DataSource = GetNetworkDrives();
		AbacusAppGeneralSettings abacusAppGeneralSettings = BaseSettings<AbacusAppGeneralSettings>.Instance();
		if (abacusAppGeneralSettings.NetworkMappedDrive != null)
		{
			// Looks up the saved drive by its root name, for example Z:\, in the list the combo box
			// shows; FirstOrDefault yields null when that drive is no longer mapped.
			DriveInfo driveInfo = (from a in (List<DriveInfo>)driveComboBox.DataSource
								   where a.Name == abacusAppGeneralSettings.NetworkMappedDrive
								   select a).FirstOrDefault();
			driveComboBox.SelectedItem = driveInfo;
		}
	}

	public static List<DriveInfo> GetNetworkDrives()
	{
		return DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Network).ToList();
	}

	public static bool IsNetworkDriveAvailable(out string driveName)
	{
		driveName = string.Empty;
		driveName = BaseSettings<AbacusAppGeneralSettings>.Instance().NetworkMappedDrive;
		string name = driveName;

		if (string.IsNullOrEmpty(driveName))
		{
			// An unset or empty setting counts as available, and driveName then comes back null or
			// empty.
			return true;
		}

		return GetNetworkDrives().Where(d => d.Name == name).Any();
	}

	public static string GetSettingsFilePath()
	{
		string networkMappedDrive = BaseSettings<AbacusAppGeneralSettings>.Instance().NetworkMappedDrive;
		// Only null falls back to the start-up folder; an empty string goes to Path.Combine
		// unchanged, which returns the file name alone.
		string path = ((networkMappedDrive != null) ? networkMappedDrive : Application.StartupPath);
		return Path.Combine(path, StringLookup.db(-1592518163));
	}

	private void DriveComboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
	}

	public DriveInfo GetSelectedDrive()
	{
		return selectedDrive;
	}

	private void OkButton_Click(object sender, EventArgs e)
	{
		// Cancel never sets this field, so after Cancel GetSelectedDrive returns the earlier
		// value, which is null for a new dialog.
		selectedDrive = driveComboBox.SelectedItem as DriveInfo;
	}

	private void TestButton_Click(object sender, EventArgs e)
	{
		DriveInfo driveInfo = driveComboBox.SelectedItem as DriveInfo;
		if (driveInfo != null)
		{
			// Writes a timestamped test file at the drive root and reports either success or the
			// caught exception in a message box, so the test never throws.
			string path = Path.Combine(driveInfo.Name, StringLookup.db(-1592518176));
			try
			{
				File.WriteAllText(path, string.Format(StringLookup.db(-1592518157), DateTime.Now));
				MessageBox.Show(StringLookup.db(-1592518206), StringLookup.db(-1592511360), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(StringLookup.db(-1592518188), ex), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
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
		driveComboBox = new ComboBox();
		okButton = new Button();
		cancelButton = new Button();
		testButton = new Button();
		SuspendLayout();
		driveComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
		driveComboBox.FormattingEnabled = true;
		driveComboBox.Location = new Point(28, 22);
		driveComboBox.Name = StringLookup.db(-1592518358);
		driveComboBox.Size = new Size(121, 21);
		driveComboBox.TabIndex = 0;
		driveComboBox.SelectedIndexChanged += new EventHandler(DriveComboBox_SelectedIndexChanged);
		okButton.DialogResult = DialogResult.OK;
		okButton.Location = new Point(178, 20);
		okButton.Name = StringLookup.db(-1592515995);
		okButton.Size = new Size(75, 23);
		okButton.TabIndex = 1;
		okButton.Text = StringLookup.db(-1592515979);
		okButton.UseVisualStyleBackColor = true;
		okButton.Click += new EventHandler(OkButton_Click);
		cancelButton.DialogResult = DialogResult.Cancel;
		cancelButton.Location = new Point(277, 20);
		cancelButton.Name = StringLookup.db(-1592516022);
		cancelButton.Size = new Size(75, 23);
		cancelButton.TabIndex = 2;
		cancelButton.Text = StringLookup.db(-1592516010);
		cancelButton.UseVisualStyleBackColor = true;
		testButton.Location = new Point(178, 62);
		testButton.Name = StringLookup.db(-1592518348);
		testButton.Size = new Size(75, 23);
		testButton.TabIndex = 3;
		testButton.Text = StringLookup.db(-1592511360);
		testButton.UseVisualStyleBackColor = true;
		testButton.Click += new EventHandler(TestButton_Click);
		AcceptButton = okButton;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = cancelButton;
		ClientSize = new Size(374, 97);
		Controls.Add(testButton);
		Controls.Add(cancelButton);
		Controls.Add(okButton);
		Controls.Add(driveComboBox);
		FormBorderStyle = FormBorderStyle.FixedToolWindow;
		Name = StringLookup.db(-1592518398);
		StartPosition = FormStartPosition.CenterParent;
		Text = StringLookup.db(-1592518291);
		ResumeLayout(false);
	}
}
