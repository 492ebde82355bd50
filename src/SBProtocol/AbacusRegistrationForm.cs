/*
 * Shows a registration dialog that binds a licence file to this machine. Without a valid licence,
 * it counts down trial uses kept in the registry. The machine id is built from the C: volume
 * serial number read through WMI and cached by GetHWId, which must run before the form loads or
 * IsRegistered is read. On load, LoadXml reads the single licence file from the auth folder beside
 * the executable, and the status strip shows either days left or remaining trial uses, spending
 * one use per load. Linking a file replaces every licence file in that folder and reloads the
 * status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using System.Management;
using System.Diagnostics;

namespace SBProtocol
{
	public class AbacusRegistrationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Cached machine id. It is zero until GetHWId runs, and IsRegistered throws while it is
		/// still zero.
		/// </summary>
		private static uint encrID;

		public static uint GetEncrID { get { return encrID; } }

        private AuthCont authCont;

		public AuthCont AuthContainer { get { return authCont; } }

		/// <summary>
		/// Trial allowance. When no registry counter exists, StateTxt stores this value plus one,
		/// and LoadTxt calls ConsumeUse on the same load.
		/// </summary>
		private int maxUsesLeft = 10;
        /// <summary>
        /// When true, ConsumeUse returns at once, so opening the dialog this way spends no trial
        /// use.
        /// </summary>
        private bool CalledFromHelp = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnFind;
		private System.Windows.Forms.TextBox textBoxId;
		private System.Windows.Forms.TextBox textBoxLink;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnLink;
		private System.Windows.Forms.OpenFileDialog openFile1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.LinkLabel linkLabel2;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
		private System.Windows.Forms.ToolStripStatusLabel StatusMode;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ToolStripStatusLabel StatusDays1;
		private System.Windows.Forms.ToolStripStatusLabel StatusDays;

        public AbacusRegistrationForm() : this(false)
		{
		}

        public AbacusRegistrationForm(bool CalledFromHelp)
		{
            this.CalledFromHelp = CalledFromHelp;
			InitializeComponent();
		}

        /// <summary>
        /// Call this before the form is shown or AuthCont.IsRegistered is read. Until then encrID
        /// stays zero.
        /// </summary>
        public static void GetHWId()
        {
			encrID = GetHardwareIDEncryptedSmall();
        }

        /// <summary>
        /// Several .txt files in the auth folder are reported to the user and yield null. None
        /// yields an empty AuthCont whose LicLoaded is false, so it reads as unregistered.
        /// Directory.GetFiles throws if the folder itself is missing, and LoadTxt reports that.
        /// </summary>
        public static AuthCont LoadXml()
		{
			string path = Path.Combine(Application.StartupPath, "auth");
			String[] str = Directory.GetFiles(path, "*.txt");
			int count = 0;
			if (str != null && str.Length > 0)
            {
                foreach (string strr in str)
                    count++;
            }
            if (count > 1)
            {
                MessageBox.Show("There is a number of authorisation files (currently " + count.ToString() + " files found) in " + path,
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
			else if (count == 1)
				return LoadXml(str[0]);
			else
				return new AuthCont();
        }

		/// <summary>
		/// Returns null both for a missing file and for any failure while reading or parsing, so
		/// callers cannot tell the two apart. LicLoaded is set only after every field has been
		/// restored.
		/// </summary>
		public static AuthCont LoadXml(string FileName)
		{
            try
            {
                if (!System.IO.File.Exists(FileName))
                {
                    return null;
                }
				
                XmlDocument d = new XmlDocument();
                // Licensing.Encryption.Load fills the document from the file, so the file is not
                // parsed here as plain XML.
                Licensing.Encryption.Load(d, FileName);

                XmlNode node = d.SelectSingleNode("/");
                AuthCont res = new AuthCont();
                res.ComputerID = XMLBase.TryRestore<string>(node, "CompId");
                res.User = XMLBase.TryRestore<string>(node, "User");
                res.Pass = XMLBase.TryRestore<string>(node, "Pass");
                res.Days = XMLBase.TryRestore<int>(node, "Days");
                res.AllowImageSaving = XMLBase.TryRestore<bool>(node, "AllowImageSaving");
				res.machineType = (Machine)XMLBase.TryRestore<int>(node, "MachineType");
                // Time holds the long from DateTime.ToBinary. A non-numeric value makes long.Parse
                // throw, and the whole load then returns null.
                string str = XMLBase.TryRestore<string>(node, "Time");
                if (str != null)
                {
                    long ztic = long.Parse(str);
                    res.Time = DateTime.FromBinary(ztic);
                }
                res.Product = XMLBase.TryRestore<int>(node, "Product");
                res.Comments = XMLBase.TryRestore<string>(node, "Comments");

                res.LicLoaded = true;

				return res;
            }
            catch(Exception )
            {
                return null;
            }
		}

		/// <summary>
		/// Computes A^Power mod Modulus by recursive squaring: it halves the exponent, squares the
		/// partial result and multiplies by A once more when the exponent is odd. Example: A=3,
		/// Power=5, Modulus=7 gives PowerMod(3,2)=2, then 2*2%7=4, then 4*3%7=5, and 243 mod 7 is
		/// 5. Partial results stay below Modulus, so each product fits in a ulong.
		/// </summary>
		private static ulong PowerMod(uint A, uint Power, uint Modulus)
		{
			if (Power == 0)
				return 1;
			ulong val = PowerMod(A, Power / 2, Modulus);
			if ((Power & 1) == 1)
				return (val*val%Modulus)*A%Modulus;
			else
				return (val*val)%Modulus;
		}

		/// <summary>
		/// The result is below mod, so the cast to uint loses nothing.
		/// </summary>
		private static uint PowMod(uint bas, uint exp, uint mod)
		{
			uint Expon = exp;
			uint Mult = bas;
			uint res = (uint)PowerMod(Mult, Expon, mod);
			return res;
		}

		private static int pub1 = 62989;

		/// <summary>
		/// The product exceeds the int range, so unchecked keeps its low 32 bits. The (uint) casts
		/// in Encrypt and Decrypt get the exact product back.
		/// </summary>
		private static int pub2 = unchecked(62989 * 61967);	// (better to use uints!)

		/// <summary>
		/// Returns plain raised to a fixed exponent modulo pub2. SaveUsesLeft writes this value to
		/// the registry.
		/// </summary>
		public static uint Encrypt(uint plain)
		{
			uint pubm = (uint)pub2;
			uint encrypted = PowMod(plain, 900548521, pubm);

			PowMod(encrypted, 3163940785, pubm);
			return encrypted;
		}

		/// <summary>
		/// Raises the stored value to a second fixed exponent modulo the same modulus. GetUsesLeft
		/// applies it to the Count value read from the registry.
		/// </summary>
		public static uint Decrypt(uint encrypted)
		{
			uint pubm = (uint)pub2;
			uint decrypted = PowMod(encrypted, 3163940785, pubm);
			return decrypted;
		}

		/// <summary>
		/// Returns the volume serial as a string encrypted by StringCipher with a fixed passphrase.
		/// </summary>
		public static string GetHardwareIDEncr()
		{
			DataEncryptor de = new DataEncryptor();
			string UID = GetHardwareID();
			return StringCipher.Encrypt(UID, "ENCRYPTION_PASSPHRASE");
		}

		private void AbacusRegistrationForm_Load(object sender, System.EventArgs e)
		{
			LoadTxt();
		}

		// builds status string
		private void StateTxt()
		{
			StatusMode.Text = "Trial License";
			int left = GetUsesLeft();
			StatusDays1.Text = "Uses left: ";
			if (left == -1)
			{
				SaveUsesLeft((uint)(maxUsesLeft+1));
			}
			else if (left == 0)
			{
				StatusMode.ForeColor = System.Drawing.Color.Red;
				StatusDays1.Visible = false;
				StatusDays.Visible = false;
			}
		}

		// builds status r2 string
		private void StateDays()
		{
			StatusDays1.Text = "Days left: ";
			if (authCont.DaysLeft != 0)
			{
				StatusMode.ForeColor = System.Drawing.Color.Black;
				StatusMode.Text = "Authorised";
				StatusDays.Text = authCont.DaysLeft.ToString();
			}
			else
			{
				StatusMode.Text = "License Expired";
				StatusMode.ForeColor = System.Drawing.Color.Red;
				StatusDays.Text = authCont.DaysLeft.ToString();
			}
		}

		/// <summary>
		/// Runs on Load and again after a file is linked, so each call re-reads the licence. Every
		/// call while unregistered spends a trial use. Any exception is shown in a message box,
		/// including the one IsRegistered throws when encrID is zero.
		/// </summary>
		private void LoadTxt()
		{
			try
			{
				authCont = AbacusRegistrationForm.LoadXml();
				textBoxId.Text = encrID.ToString();
				// A licence that does not load (null) counts as none.
				if (authCont == null || !authCont.LicLoaded || !authCont.IsRegistered)
				{
					StateTxt();
					ConsumeUse();
					StatusDays.Text = GetUsesLeft().ToString();
				}
				else if (authCont.IsRegistered)
				{
					StateDays();
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("Error loading license!\n" + e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Takes the last six hex digits of the volume serial and multiplies them by three.
		/// Example: a serial ending 00A1B2 gives 41394 * 3 = 124182. Six hex digits fit in 24 bits,
		/// so the product fits in a uint. A serial shorter than six characters makes Substring
		/// throw.
		/// </summary>
		public static uint GetHardwareIDEncryptedSmall()
		{
			string UID = GetHardwareID();
			return uint.Parse(UID.Substring(UID.Length - 6), System.Globalization.NumberStyles.HexNumber) * 3;
		}

		/// <summary>
		/// Divides by three and compares the result with the last six hex digits of this machine's
		/// serial. Example: 124182 / 3 = 41394 matches a serial ending 00A1B2.
		/// </summary>
		public static bool IsRightHW(uint encrId)
		{
			string UID = GetHardwareID();
			uint idr = uint.Parse(UID.Substring(UID.Length - 6), System.Globalization.NumberStyles.HexNumber);
			uint idd = encrId / 3;
			return idd == idr;
		}

		/// <summary>
		/// Uses only the first WMI result for drive C:. It returns an empty string when the query
		/// finds none.
		/// </summary>
		private static string GetHardwareID()
		{
			string baseStr = string.Empty;
			ManagementObjectSearcher query = new ManagementObjectSearcher("Select * From Win32_LogicalDisk Where DeviceId = 'C:'");
			ManagementObjectCollection Results = query.Get();
			foreach (ManagementObject Result in Results)
			{
				baseStr = Result["VolumeSerialNumber"].ToString();
				break;
			}
			return baseStr;
		}

		/// <summary>
		/// Link stays disabled until a file is chosen, because btnLink_Click copies from
		/// openFile1.FileName.
		/// </summary>
		private void btnFind_Click(object sender, EventArgs e)
		{
		openFile1.Filter = "License files (.txt)|*.txt";

			if (openFile1.ShowDialog() == DialogResult.OK)
			{
				textBoxLink.Text = openFile1.FileName;
				btnLink.Enabled = true;
			}
		}

		/// <summary>
		/// Lowers the registry counter by one and stops at zero. A missing counter (-1) is left
		/// unchanged.
		/// </summary>
		internal void ConsumeUse()
		{
			if (CalledFromHelp)
				return;
			int left = GetUsesLeft();
			if (left == -1)
				return;
			if (left > 0)
			{
				left--;
				SaveUsesLeft((uint)left);
			}
		}

		/// <summary>
		/// Reads Count from HKLM\SOFTWARE and decrypts it. Returns -1 when the key or the value is
		/// absent. A non-numeric value makes uint.Parse throw.
		/// </summary>
		public static int GetUsesLeft()
		{
			RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", true); 
			if(softwareKey != null && softwareKey.GetValue("Count") != null)
			{
				uint h1 = uint.Parse(softwareKey.GetValue("Count").ToString());
				uint h2 = Decrypt(h1);
				int colCount = (int)h2;
				return colCount;
			}
			return -1;
		}

		/// <summary>
		/// Stores the encrypted value as a decimal string, the same form GetUsesLeft parses.
		/// Nothing is written when the key cannot be opened.
		/// </summary>
		internal void SaveUsesLeft(uint usesLeft)
		{
			uint x = Encrypt(usesLeft);
			
			RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", true); 
			if(softwareKey != null)
			{
				softwareKey.SetValue("Count", x.ToString());
			}
		}


		/// <summary>
		/// Returns the first .txt file in the auth folder, or null. Unlike LoadXml, it does not
		/// complain when there are several.
		/// </summary>
		public static string GetFileName()
		{
			string path = Path.Combine(Application.StartupPath, "auth");
			String[] str = Directory.GetFiles(path, "*.txt");
			if (str != null && str.Length > 0)
			{
				return str[0];
			}
			return null;
		}

		/// <summary>
		/// Deletes every .txt file in the auth folder, then copies the chosen file in under its own
		/// name, so LoadXml later finds exactly one. A failure after the deletions leaves the
		/// folder with no licence.
		/// </summary>
		private void btnLink_Click(object sender, EventArgs e)
		{
			try
			{

				string fn = openFile1.FileName;
				string f = Path.GetFileName(fn);
				string n = Path.GetDirectoryName(fn);
				string fs = Path.Combine(Application.StartupPath, "auth", f);
				string[] str = Directory.GetFiles(Path.GetDirectoryName(fs), "*.txt");
				if (str != null && str.Length > 0)
				{
					foreach (string file in str)
					{
						File.Delete(file);
					}
				}
				File.Copy(fn, fs, true);
				LoadTxt();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Link file error.\n" + ex.Message);
			}
		}

		/// <summary>
		/// Opens the mail client with a mailto link whose spaces and newlines are percent-encoded
		/// by hand. For a registered licence with days remaining, the body also gets the
		/// reauthorisation text and the day count.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				string reauth = "Abacus - Abacus%20multibanknote%20detector%20reauthorisation%20request";
				string subj = "Abacus - Abacus%20multibanknote%20detector%20id%20request";
				string body = "Computer%20id%20:%20%0A" + textBoxId.Text;

				if (authCont.IsRegistered)
				{
					if (authCont.DaysLeft != 0)
						body = body + reauth + "%0AExpiration%20date%20:" + authCont.DaysLeft.ToString();
				}
			Process.Start(String.Format("mailto:support@vendor.example?Subject={0}&Body={1}",
										 subj, body));
			}
			catch( Exception emiExp)
			{
				MessageBox.Show("Unable to open the mail client.\n" + emiExp.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void linkLabel2_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			linkLabel2.LinkVisited = true;
			System.Diagnostics.Process.Start(linkLabel2.Text);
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
		/// Close is both the CancelButton and a DialogResult.Cancel button, so Esc and Close both
		/// end the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AbacusRegistrationForm));
			this.label1 = new System.Windows.Forms.Label();
			this.btnFind = new System.Windows.Forms.Button();
			this.textBoxId = new System.Windows.Forms.TextBox();
			this.textBoxLink = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnLink = new System.Windows.Forms.Button();
			this.openFile1 = new System.Windows.Forms.OpenFileDialog();
			this.btnCancel = new System.Windows.Forms.Button();
			this.linkLabel2 = new System.Windows.Forms.LinkLabel();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.StatusMode = new System.Windows.Forms.ToolStripStatusLabel();
			this.StatusDays1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.StatusDays = new System.Windows.Forms.ToolStripStatusLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label3 = new System.Windows.Forms.Label();
			this.statusStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(69, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Computer Id:";
			// 
			// btnFind
			// 
			this.btnFind.Location = new System.Drawing.Point(378, 56);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(80, 23);
			this.btnFind.TabIndex = 1;
			this.btnFind.Text = "Browse...";
			this.toolTip1.SetToolTip(this.btnFind, "Find the license file");
			this.btnFind.UseVisualStyleBackColor = true;
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// textBoxId
			// 
			this.textBoxId.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxId.Location = new System.Drawing.Point(96, 21);
			this.textBoxId.Name = "textBoxId";
			this.textBoxId.ReadOnly = true;
			this.textBoxId.Size = new System.Drawing.Size(88, 20);
			this.textBoxId.TabIndex = 2;
			this.toolTip1.SetToolTip(this.textBoxId, "Your computer id");
			// 
			// textBoxLink
			// 
			this.textBoxLink.BackColor = System.Drawing.SystemColors.Info;
			this.textBoxLink.Location = new System.Drawing.Point(96, 59);
			this.textBoxLink.Name = "textBoxLink";
			this.textBoxLink.Size = new System.Drawing.Size(265, 20);
			this.textBoxLink.TabIndex = 4;
			this.toolTip1.SetToolTip(this.textBoxLink, "License file path");
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 62);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(63, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "License file:";
			// 
			// btnLink
			// 
			this.btnLink.Enabled = false;
			this.btnLink.Location = new System.Drawing.Point(281, 19);
			this.btnLink.Name = "btnLink";
			this.btnLink.Size = new System.Drawing.Size(80, 23);
			this.btnLink.TabIndex = 5;
			this.btnLink.Text = "Link";
			this.btnLink.UseVisualStyleBackColor = true;
			this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
			// 
			// openFile1
			// 
			this.openFile1.RestoreDirectory = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(122, 19);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 8;
			this.btnCancel.Text = "Close";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// linkLabel2
			// 
			this.linkLabel2.AutoSize = true;
			this.linkLabel2.Location = new System.Drawing.Point(30, 112);
			this.linkLabel2.Name = "linkLabel2";
			this.linkLabel2.Size = new System.Drawing.Size(136, 13);
			this.linkLabel2.TabIndex = 17;
			this.linkLabel2.TabStop = true;
			this.linkLabel2.Text = "http://www.vendor.example";
			this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.StatusLabel,
				this.StatusMode,
				this.StatusDays1,
				this.StatusDays});
			this.statusStrip1.Location = new System.Drawing.Point(0, 205);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(478, 22);
			this.statusStrip1.SizingGrip = false;
			this.statusStrip1.TabIndex = 18;
			// 
			// StatusLabel
			// 
			this.StatusLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.StatusLabel.Name = "StatusLabel";
			this.StatusLabel.Size = new System.Drawing.Size(45, 17);
			this.StatusLabel.Text = "Status:";
			// 
			// StatusMode
			// 
			this.StatusMode.Name = "StatusMode";
			this.StatusMode.Size = new System.Drawing.Size(13, 17);
			this.StatusMode.Text = "-";
			// 
			// StatusDays1
			// 
			this.StatusDays1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
			this.StatusDays1.Margin = new System.Windows.Forms.Padding(10, 3, 0, 2);
			this.StatusDays1.Name = "StatusDays1";
			this.StatusDays1.Size = new System.Drawing.Size(59, 17);
			this.StatusDays1.Text = "Days left:";
			// 
			// StatusDays
			// 
			this.StatusDays.Name = "StatusDays";
			this.StatusDays.Size = new System.Drawing.Size(13, 17);
			this.StatusDays.Text = "-";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.LightGray;
			this.panel1.Controls.Add(this.btnLink);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 144);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(478, 61);
			this.panel1.TabIndex = 19;
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(199, 24);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(133, 13);
			this.linkLabel1.TabIndex = 20;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Request a license by e-mail";
			this.toolTip1.SetToolTip(this.linkLabel1, "Send the computer id to the support service");
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(207, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(190, 13);
			this.label3.TabIndex = 21;
			this.label3.Text = "Visit the web site for more information";
			// 
			// AbacusRegistrationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(478, 227);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.linkLabel2);
			this.Controls.Add(this.textBoxLink);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxId);
			this.Controls.Add(this.btnFind);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "AbacusRegistrationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Registration";
			this.Load += new System.EventHandler(this.AbacusRegistrationForm_Load);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
