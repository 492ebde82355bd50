/*
 * Drives the trial check and the .lic registration dialog against the registry and the startup
 * folder. FreshTrial clears the static trial values in AppState and recreates the trial registry
 * key empty, so each test begins as a first run. Check asserts that the activation dialog was
 * shown exactly once and that no message came back. The registration test empties the licences
 * folder, so any licence found is one the test wrote.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using SBProtocol;
using Xunit;

namespace AbacusApp.Tests
{
    /// <summary>
    /// The trial check with its activation dialog, and the .lic registration dialog, with no key
    /// made for either.
    /// </summary>
    [Collection("StartupFolder")]
    public class LicenceTests
    {
        /// <summary>
        /// The registry key path and the retry value name come from the string table.
        /// </summary>
        private static readonly string TrialKey = StringLookup.Decode(-1592521644);
        private static readonly string Retries = StringLookup.Decode(-1592523850);

        /// <summary>A first run: no trial values read yet, and the trial key as the installer leaves it.</summary>
        private static RegistryKey FreshTrial()
        {
            // These static fields keep their values across tests in one process, so they are
            // cleared before each check.
            AppState.firstRunTime = AppState.lastRunTime = AppState.lastUpdateTime = AppState.nextCheckTime = default(DateTime);
            AppState.maxRetries = 0;
            AppState.trialDays = 0;
            AppState.isRunning = false;
            // With false, DeleteSubKeyTree does not throw when the key is already absent.
            Registry.LocalMachine.DeleteSubKeyTree(TrialKey, false);
            return Registry.LocalMachine.CreateSubKey(TrialKey);
        }

        private static TrialState Check(DialogAnswerer answerer)
        {
            string message;
            TrialState state = LicenseChecker.CheckTrialState(out message);
            Assert.Null(message);
            Assert.Equal(new[] { "ActivationForm: Activation" }, answerer.Seen);
            return state;
        }

        [Fact]
        public void AFirstTrialCheckShowsTheActivationDialogAndUsesOneRetry()
        {
            using (RegistryKey key = FreshTrial())
            using (var answerer = new DialogAnswerer { Answer = f => DialogResult.OK })
            {
                Assert.Equal(TrialState.Valid, Check(answerer));
                // The first check uses one retry and stores what is left, 9.
                Assert.Equal(9, Convert.ToInt32(key.GetValue(Retries)));
            }
        }

        [Fact]
        public void WithNoRetriesLeftTheTrialIsExpiredAndWithoutItsKeyTheCheckFails()
        {
            using (RegistryKey key = FreshTrial())
            using (var answerer = new DialogAnswerer { Answer = f => DialogResult.OK })
            {
                // Zero retries written before the check make it report Expired.
                key.SetValue(Retries, 0);
                Assert.Equal(TrialState.Expired, Check(answerer));
            }
            // The key is deleted after the using block closes it. Without the key, the check
            // returns Error.
            Registry.LocalMachine.DeleteSubKeyTree(TrialKey, false);
            string message;
            Assert.Equal(TrialState.Error, LicenseChecker.CheckTrialState(out message));
        }

        [Fact]
        public void TheRegistrationDialogShowsTheHardwareIdAndFindsNoLicenceInAFileThatIsNone()
        {
            // The licences folder is recreated empty, so GetFileName has no .lic file to find.
            StartupFiles.Delete("licenses");
            Directory.CreateDirectory(StartupFiles.Path("licenses"));
            try
            {
                Assert.Null(RegistrationForm.GetFileName());
                using (var form = new RegistrationForm())
                {
                    form.Show();
                    Application.DoEvents();
                    // After the form has handled its pending events, the id box must show
                    // GetHardwareIDEncr2's value and the status label must show "Not registered".
                    Assert.Equal(form.GetHardwareIDEncr2().ToString(), form.Controls["textBox1"].Text);
                    Assert.Equal("Not registered", form.Controls["label4"].Text);

                    string lic = StartupFiles.Path("licenses", "site.lic");
                    // The file has a .lic name, so GetFileName finds it. Its content holds no
                    // valid licence, so LoadXml returns null.
                    File.WriteAllText(lic, "<ROOT><ComputerID val=\"1\"/></ROOT>");
                    Assert.Equal(lic, RegistrationForm.GetFileName());
                    Assert.Null(form.LoadXml(lic));
                }
            }
            finally
            {
                StartupFiles.Delete("licenses");
            }
        }
    }
}
