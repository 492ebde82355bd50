using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AbacusApp.Tests
{
    [Collection("StartupFolder")]
    public class LauncherTests
    {
        [Fact]
        public void TheProgramBesideTheApplicationIsStartedAndWaitedFor()
        {
            string program = StartupFiles.Path(StringLookup.db(-1592519795));
            string marker = Path.Combine(Path.GetTempPath(), "launched-" + Guid.NewGuid().ToString("N"));
            // The marker is written only as the program ends, so it is there only if the launcher
            // waited for the end.
            File.WriteAllText(program, "#!/bin/sh\nsleep 0.5\necho done > '" + marker + "'\n");
            Process.Start(new ProcessStartInfo("chmod", "+x '" + program + "'") { UseShellExecute = false }).WaitForExit();
            try
            {
                ProgramLauncher.LaunchProgramWithWait();
                Assert.Equal("done", File.ReadAllText(marker).Trim());
            }
            finally
            {
                File.Delete(program);
                File.Delete(marker);
            }
        }
    }
}
