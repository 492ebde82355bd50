/*
 * Shows a registration dialog tied to this machine's BIOS serial. When the form loads, it displays
 * a number derived from that serial. Register copies the .lic file picked through Browse into the
 * licenses folder under the startup path, after first deleting the .lic files already there, and
 * GetFileName later returns that stored file. LoadXml reads a licence file into an AuthCont, and
 * IsRightHW checks a displayed number against the current machine.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Management;
using System.Xml;
using Ionic.Zip;
using Ionic.Zlib;

namespace SBProtocol
{
    public partial class RegistrationForm : Form
    {
        public RegistrationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when the file is missing or when any step throws. Time is parsed from a
        /// long in DateTime binary form and keeps its default value when the field is absent.
        /// </summary>
        public AuthCont LoadXml(string FileName)
        {
            try
            {
                if (!File.Exists(FileName))
                    return null;
                XmlDocument XDoc = new XmlDocument();
                Licensing.Encryption.Load(XDoc, FileName);
                XmlNode xnRoot = XDoc.SelectSingleNode("/ROOT");
                AuthCont TCur = new AuthCont();
                TCur.ComputerID = (string)XMLBase.TryRestore<string>(xnRoot, "ComputerID");
                TCur.User = (string)XMLBase.TryRestore<string>(xnRoot, "User");
                TCur.Pass = (string)XMLBase.TryRestore<string>(xnRoot, "Pass");
                TCur.Days = (int)XMLBase.TryRestore<int>(xnRoot, "Days");
                String ti = (string)XMLBase.TryRestore<string>(xnRoot, "Time");
                if (ti != null)
                {
                    long l = long.Parse(ti);
                    TCur.Time = DateTime.FromBinary(l);
                }
                int irs = (int)XMLBase.TryRestore<int>(xnRoot, "IsRightSoftware");
                TCur.Comments = (string)XMLBase.TryRestore<string>(xnRoot, "Comments");
                return TCur;
            }
            catch (Exception)
            {
            }
            return null;
        }


        #region Password Hasher

        /// <summary>
        /// Exponentiation by squaring, reducing after every multiply so each product stays below
        /// 2^64. For example, modpow(3, 5, 7): the exp 2 level yields 2, then 2*2%7*3%7 = 5, which
        /// is 243 mod 7.
        /// </summary>
        ulong modpow(uint b, uint exp, uint n)
        {
            if (exp == 0)
                return 1;

            // exponentiation by squaring
            ulong q = modpow(b, exp / 2, n);
            return (exp % 2 == 1) ? (q * q % n * b % n) : (q * q % n);
        }

        uint modpow2(uint b, uint exp, uint n)
        {
            return (uint)modpow(b, exp, n);
        }

        public uint Encrypt(uint plain)
        {
            uint cipher;
            // The product exceeds int.MaxValue, so unchecked lets it wrap, and the cast to uint
            // recovers the full product as the modulus.
            int tmp = unchecked(62989 * 61967);
            cipher = modpow2(plain, 900548521u, (uint)tmp);
            modpow2(cipher, 3163940785u, (uint)tmp);
            return cipher;
        }

        public uint Decrypt(uint encrypted)
        {
            uint plain;
            int tmp = unchecked(62989 * 61967);
            plain = modpow2(encrypted, 3163940785u, (uint)tmp);
            return plain;
        }

        #endregion

        /// <summary>
        /// Hands the BIOS serial and a fixed passphrase to StringCipher.Encrypt and returns its
        /// result.
        /// </summary>
        public string GetHardwareIDEncr()
        {
            DataEncryptor p = new DataEncryptor();
            return StringCipher.Encrypt(getHardwareID(), "QWEasdZXC!@#321");
        }

        /// <summary>
        /// The designer wires this handler to the form's Load event, so the number appears as soon
        /// as the dialog opens.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            textBox1.Text = GetHardwareIDEncr2().ToString();
        }

        /// <summary>
        /// Reads the serial's last six characters as hex and triples them: a tail of 00A1B2 gives
        /// 41394 * 3 = 124182. A serial shorter than six characters, or one with a non-hex tail,
        /// makes Substring or Parse throw.
        /// </summary>
        public uint GetHardwareIDEncr2()
        {
            string HW = getHardwareID();
            int l = HW.Length;
            return UInt32.Parse(HW.Substring(l - 6), System.Globalization.NumberStyles.HexNumber) * 3;
        }

        public bool IsRightHW(uint encrId)
        {
            // Integer division undoes the tripling from GetHardwareIDEncr2: 124182 becomes 41394,
            // which matches a serial ending in 00A1B2.
            uint HW = encrId / 3;
            string SW = getHardwareID();
            int l = SW.Length;
            uint soft = UInt32.Parse(SW.Substring(l - 6), System.Globalization.NumberStyles.HexNumber);
            return HW == soft;
        }

        /// <summary>
        /// Queries WMI for Win32_BIOS and keeps only the first object's SerialNumber. The result
        /// stays empty when the query yields no objects.
        /// </summary>
        private string getHardwareID()
        {
            string motherboard = "";
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
            ManagementObjectCollection moc = mos.Get();

            foreach (ManagementObject mo in moc)
            {
                motherboard = mo["SerialNumber"].ToString();
                break;
            }

            return motherboard;
        }

        /// <summary>
        /// Only records the chosen path; the Register handler reads the path from the dialog again
        /// rather than from textBox2.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "License files(*.lic)|*.lic";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                textBox2.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Deleting the old .lic files first leaves only the new licence for GetFileName to find. A
        /// missing licenses folder or a failed delete or copy lands in the catch, which shows the
        /// exception message.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                string fileName = openFileDialog1.FileName;
                string name = Path.GetFileName(fileName);
                string dir = Path.GetDirectoryName(fileName);
                string Target = Application.StartupPath + "\\licenses\\" + name;
                string[] oldLics = Directory.GetFiles(Path.GetDirectoryName(Target), "*.lic");
                if (oldLics != null && oldLics.Length > 0)
                {
                    foreach (string f in oldLics)
                        File.Delete(f);
                }
                File.Copy(fileName, Target,true);
               System.Windows.Forms.MessageBox.Show("\x0418\x043d\x0441\x0442\x0440\x0443\x043c\x0435\x043d\x0442 \x0440\x0435\x0433\x0438\x0441\x0442\x0440\x0430\x0446\x0438\x0438 \x0441\x043a\x043e\x043f\x0438\x0440\x043e\x0432\x0430\x043d, \x043f\x0435\x0440\x0435\x0437\x0430\x043f\x0443\x0441\x0442\x0438\x0442\x0435 \x043f\x0440\x043e\x0433\x0440\x0430\x043c\x043c\x0443");
                  Close();
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show("\x041e\x0448\x0438\x0431\x043a\x0430 \x043a\x043e\x043f\x0438\x0440\x043e\x0432\x0430\x043d\x0438\x044f \x043a\x043b\x044e\x0447\x0430: " + exc.Message);
            }
        }

        /// <summary>
        /// Returns the first .lic file in the licenses folder under the startup path, or null when
        /// there is none. Directory.GetFiles throws if that folder does not exist.
        /// </summary>
        public static string GetFileName()
        {
            string[] oldLics = Directory.GetFiles(Path.Combine(Application.StartupPath, "licenses"), "*.lic");
            if (oldLics != null && oldLics.Length > 0)
                return oldLics[0];

            return null;
        }
    }
}
