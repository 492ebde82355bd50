using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Abacus.Common;

namespace AbacusApp.Tests
{
    /// <summary>
    /// Collects what the code under test logs.
    /// </summary>
    public class TestLog : ILog
    {
        public readonly List<string> Messages = new List<string>();

        public void AddMessage(MessClass mc, string mess)
        {
            lock (Messages)
            {
                Messages.Add(mc + ": " + mess);
            }
        }
    }

    /// <summary>
    /// The program keeps its files beside its executable (Application.StartupPath); tests that
    /// touch them remove what they made.
    /// </summary>
    public static class StartupFiles
    {
        public static string Path(params string[] parts)
        {
            return System.IO.Path.Combine(Application.StartupPath, System.IO.Path.Combine(parts));
        }

        /// <summary>
        /// A format file for the expected-values CSV: data from row 2, the machine number in
        /// column 1, cash in column 3 and tickets in column 4.
        /// </summary>
        public static void WriteFormatFile(string name, double multiplier)
        {
            var doc = new System.Xml.XmlDocument();
            System.Xml.XmlNode root = doc.AppendChild(doc.CreateElement("FormatFile"));
            SBProtocol.XMLBase.SaveObject(2, "FirstRow", root);
            SBProtocol.XMLBase.SaveObject(1, "MachineNumberColumn", root);
            SBProtocol.XMLBase.SaveObject(3, "ExpectedCashColumn", root);
            SBProtocol.XMLBase.SaveObject(4, "ExpectedTicketColumn", root);
            SBProtocol.XMLBase.SaveObject(multiplier, "Multiplier", root);
            doc.Save(Path(name + ".format_file"));
        }

        public static void Delete(params string[] names)
        {
            foreach (string name in names)
            {
                string p = Path(name);
                if (Directory.Exists(p))
                {
                    Directory.Delete(p, true);
                }
                else if (File.Exists(p))
                {
                    File.Delete(p);
                }
            }
        }
    }
}
