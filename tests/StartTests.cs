/*
 * Tests the program's first start and a start with a licence file that does not load. Both start
 * from Ui.FreshStart and open the window with dialogs answered by a DialogAnswerer. On a first
 * start the registration form is shown, then a message box. The trial count becomes 10, settings
 * exist in the database, the tools menu is hidden and no device link is made. An unreadable
 * licence leaves the program running as a trial in the same way.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataEngine;
using SBProtocol;
using Xunit;

namespace AbacusApp.Tests
{
    [Collection("StartupFolder")]
    public class StartTests
    {
        [Fact]
        public void AFirstStartCountsATrialUseAndOpensTheMainWindowWithoutADeviceLink()
        {
            Ui.FreshStart();
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    // The exact sequence of dialogs: the registration form first, then one message
                    // box.
                    Assert.Equal(new[] { "AbacusRegistrationForm: Registration", "MessageBoxForm: " + StringLookup.db(-1592508637) }, answerer.Seen);
                    Assert.Equal(10, AbacusRegistrationForm.GetUsesLeft());

                    Assert.True(Ui.Field<DbManager>(form, "dbManager").TestIfSettingsExists());
                    Assert.False(Ui.Field<ToolStripMenuItem>(form, "toolsMenuItem").Visible);
                    Assert.True(Ui.Field<Control>(form, "gradientPanel").Enabled);
                    Assert.True(Ui.Field<ToolStrip>(form, "toolStrip").Enabled);
                    // No DeviceCommunicator was created, so this start made no device link.
                    Assert.Null(Ui.Field<DeviceCommunicator>(form, "communicator"));
                    Assert.True(form.Visible);
                }
                finally
                {
                    form.Dispose();
                }
            }
        }

        [Fact]
        public void AStartWithALicenceFileThatDoesNotLoadRunsAsATrial()
        {
            Ui.FreshStart();
            string licence = StartupFiles.Path("auth", "unreadable.txt");
            // A file in the auth folder whose content cannot load as a licence.
            File.WriteAllText(licence, "not a licence");
            using (var answerer = new DialogAnswerer())
            {
                MainForm2 form = Ui.StartWindow(answerer);
                try
                {
                    // Only the first dialog is checked. As on a first start, it is the
                    // registration form.
                    Assert.Equal("AbacusRegistrationForm: Registration", answerer.Seen.First());
                    Assert.Equal(10, AbacusRegistrationForm.GetUsesLeft());
                    Assert.False(Ui.Field<ToolStripMenuItem>(form, "toolsMenuItem").Visible);
                    Assert.True(form.Visible);
                }
                finally
                {
                    form.Dispose();
                    File.Delete(licence);
                }
            }
        }
    }
}
