/*
 * Prompts for a card number. On each edit, the trimmed text is rechecked and its length is shown.
 * isValid is set only when the text is all digits and exactly 16 characters long, and OK
 * closes the form with DialogResult.OK only when isValid is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public sealed class CardNumberDialog : Form
{
	/// <summary>
	/// Cleared at the start of every edit, so it reflects only the latest text.
	/// </summary>
	private bool isValid;

	private IContainer components;

	private Label numberLabel;

	private TextBox numberTextBox;

	private Button okButton;

	private Button cancelButton;

	private Label lengthCaptionLabel;

	private Label lengthLabel;

	public CardNumberDialog()
	{
		InitializeComponent();
	}

	private void OkButton_Click(object sender, EventArgs e)
	{
		// The OK button's own DialogResult is applied before this runs; the invalid branch
		// overrides it with Cancel, which still closes a modal dialog.
		if (this.isValid)
		{
			base.DialogResult = DialogResult.OK;
			base.Close();
		}
		else
		{
			base.DialogResult = DialogResult.Cancel;
			MessageBox.Show(StringLookup.db(-1592515898), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Returns the trimmed text, which is the same value the validity check tested.
	/// </summary>
	public string GetEnteredNumber()
	{
		return this.numberTextBox.Text.Trim();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// NumberStyles.None admits digits only, so empty text, signs, inner spaces, decimals and
	/// values beyond long's range throw, showing the blue message instead of a length.
	/// </summary>
	private void InitializeComponent()
	{
		this.numberLabel = new Label();
		this.numberTextBox = new TextBox();
		this.okButton = new Button();
		this.cancelButton = new Button();
		this.lengthCaptionLabel = new Label();
		this.lengthLabel = new Label();
		base.SuspendLayout();
		this.numberLabel.AutoSize = true;
		this.numberLabel.Location = new Point(12, 27);
		this.numberLabel.Name = StringLookup.db(-1592513275);
		this.numberLabel.Size = new Size(47, 13);
		this.numberLabel.TabIndex = 0;
		this.numberLabel.Text = StringLookup.db(-1592516087);
		this.numberTextBox.Location = new Point(65, 24);
		this.numberTextBox.Name = StringLookup.db(-1592516069);
		this.numberTextBox.Size = new Size(154, 20);
		this.numberTextBox.TabIndex = 1;
		this.numberTextBox.TextChanged += delegate(object sender, EventArgs e)
		{
			this.isValid = false;
			if (this.numberTextBox.Text == null)
			{
				this.lengthLabel.Text = StringLookup.db(-1592513608);
				this.lengthLabel.ForeColor = Color.Blue;
			}
			else
			{
				string text = this.numberTextBox.Text.Trim();
				try
				{
					this.lengthLabel.ForeColor = Color.Black;
					long.Parse(text, System.Globalization.NumberStyles.None);
					this.lengthLabel.Text = text.Length.ToString();
					if (text.Length == 16)
					{
						this.lengthLabel.ForeColor = Color.Red;
						this.lengthLabel.Text = text.Length.ToString() + StringLookup.db(-1592516038);
						this.isValid = true;
					}
				}
				catch (Exception)
				{
					this.lengthLabel.ForeColor = Color.Blue;
					this.lengthLabel.Text = StringLookup.db(-1592516047);
				}
			}
		};
		this.okButton.DialogResult = DialogResult.OK;
		this.okButton.Location = new Point(237, 22);
		this.okButton.Name = StringLookup.db(-1592515995);
		this.okButton.Size = new Size(75, 23);
		this.okButton.TabIndex = 2;
		this.okButton.Text = StringLookup.db(-1592515979);
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += this.OkButton_Click;
		this.cancelButton.DialogResult = DialogResult.Cancel;
		this.cancelButton.Location = new Point(237, 64);
		this.cancelButton.Name = StringLookup.db(-1592516022);
		this.cancelButton.Size = new Size(75, 23);
		this.cancelButton.TabIndex = 5;
		this.cancelButton.Text = StringLookup.db(-1592516010);
		this.cancelButton.UseVisualStyleBackColor = true;
		this.lengthCaptionLabel.AutoSize = true;
		this.lengthCaptionLabel.Location = new Point(12, 74);
		this.lengthCaptionLabel.Name = StringLookup.db(-1592513232);
		this.lengthCaptionLabel.Size = new Size(33, 13);
		this.lengthCaptionLabel.TabIndex = 6;
		this.lengthCaptionLabel.Text = StringLookup.db(-1592516181);
		this.lengthLabel.AutoSize = true;
		this.lengthLabel.Font = new Font(StringLookup.db(-1592514316), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.lengthLabel.Location = new Point(62, 74);
		this.lengthLabel.Name = StringLookup.db(-1592516164);
		this.lengthLabel.Size = new Size(14, 13);
		this.lengthLabel.TabIndex = 7;
		this.lengthLabel.Text = StringLookup.db(-1592513608);
		base.AcceptButton = this.okButton;
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.CancelButton = this.cancelButton;
		base.ClientSize = new Size(353, 111);
		base.Controls.Add(this.lengthLabel);
		base.Controls.Add(this.lengthCaptionLabel);
		base.Controls.Add(this.cancelButton);
		base.Controls.Add(this.okButton);
		base.Controls.Add(this.numberTextBox);
		base.Controls.Add(this.numberLabel);
		base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
		base.Name = StringLookup.db(-1592516213);
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = StringLookup.db(-1592516199);
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
