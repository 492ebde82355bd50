/*
 * Entry point that sets up global exception handlers, applies visual styles and runs MainForm2
 * until it closes. Exceptions on the UI thread and on other threads are both shown in a message
 * box.
 */
using System;
using System.Windows.Forms;

internal static class Program
{
	// Methods
	[STAThread]
	internal static void Main()
	{
		Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(OnThreadException);
		// CatchException sends UI-thread exceptions to the ThreadException handler, so the
		// application keeps running after the message.
		Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
		AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		Application.Run(new MainForm2());
	}

	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
	{
		// Handles exceptions from other threads. The runtime still ends the process after this
		// message.
		MessageBox.Show(StringLookup.db(-1592516652) + e.ExceptionObject?.ToString(), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
	}

	private static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
	{
		// Shows the inner exception's message, which is empty when there is none, followed by the
		// outer message.
		MessageBox.Show(StringLookup.db(-1592516811) + e.Exception?.InnerException?.Message + StringLookup.db(-1592508899) + e.Exception.Message, StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
	}

}
