/*
 * Starts a program file stored beside the application and waits for it to exit, with the whole run
 * passed as a delegate to Waiter.Wait.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using WaitCtl.Controls;

public sealed class ProgramLauncher
{
	private static string programFileName = StringLookup.db(-1592519795);

	public ProgramLauncher()
	{
	}

	public static void LaunchProgramWithWait()
	{
		Waiter.Wait(() =>
		{
			string programPath = Path.Combine(Application.StartupPath, programFileName);
			using (Process process = new Process
			{
				StartInfo =
				{
					FileName = programPath,
					WindowStyle = ProcessWindowStyle.Normal
				}
			})
			{
				process.Start();
				// WaitForExit keeps the delegate running until the child process ends.
				process.WaitForExit();
			}
		}, null, 100);
	}
}
