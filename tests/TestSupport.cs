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
