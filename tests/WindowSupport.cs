using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataEngine;
using Microsoft.Win32;

namespace AbacusApp.Tests
{
    /// <summary>
    /// Answers the modal dialogs a window opens while a test drives it: every tick, each open form
    /// other than the ones the test keeps is noted by its type and text and closed with the
    /// answer the test chose (MessageBoxes included).
    /// </summary>
    public sealed class DialogAnswerer : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        private readonly HashSet<Form> _keep = new HashSet<Form>();
        public readonly List<string> Seen = new List<string>();
        public Func<Form, DialogResult> Answer = f => DialogResult.Cancel;

        public DialogAnswerer(params Form[] keep)
        {
            foreach (Form f in keep)
            {
                _keep.Add(f);
            }
            _timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The splash and the wait dialogs close themselves.
                    if (_keep.Contains(f) || !f.Visible || !f.Modal || f is SplashForm || f is WaitCtl.Controls.WaitForm)
                    {
                        continue;
                    }
                    Seen.Add(f.GetType().Name + ": " + f.Text);
                    f.DialogResult = Answer(f);
                    f.Close();
                }
            };
            _timer.Start();
        }

        public void Keep(Form f)
        {
            _keep.Add(f);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }

    public static class Ui
    {
        /// <summary>
        /// Pumps the message loop until the condition holds, failing after the timeout.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("condition not met in " + timeoutMs + " ms");
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static DbManager Db(MainForm2 form)
        {
            return Field<DbManager>(form, "dbManager");
        }

        public static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// The state of a first start on this machine: no database beside the program, a licence
        /// folder with no licence, and no trial count in the registry. The program's relative
        /// paths (sounds) are read from the test's own folder, as from the program's.
        /// </summary>
        public static void FreshStart()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            StartupFiles.Delete(StringLookup.db(-1592510085), "local.dat", "Secondary");
            Directory.CreateDirectory(StartupFiles.Path("auth"));
            foreach (string licence in Directory.GetFiles(StartupFiles.Path("auth")))
            {
                File.Delete(licence);
            }
            Registry.LocalMachine.CreateSubKey("SOFTWARE").DeleteValue("Count", false);
        }

        /// <summary>
        /// Opens the main window as Program.Main does and waits until its start has run through
        /// Load and Shown, answering the dialogs on the way.
        /// </summary>
        public static MainForm2 StartWindow(DialogAnswerer answerer)
        {
            MainForm2 form = new MainForm2();
            answerer.Keep(form);
            bool shown = false;
            form.Shown += (s, e) => shown = true;
            form.Show();
            WaitFor(() => shown && Field<object>(form, "settings") != null && Application.OpenForms.Count == 1);
            return form;
        }
    }
}
