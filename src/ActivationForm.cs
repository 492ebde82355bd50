using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Shown by LicenseChecker when the trial is used up or the clock looks set back. It tells the user
/// so; it activates nothing, so the trial dates it read stay as they are.
/// </summary>
public class ActivationForm : Form
{
    public ActivationForm()
    {
        Text = "Activation";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(360, 110);
        Label label = new Label
        {
            Text = IsExpired() ? "The trial period has ended. Please register the program."
                               : "The system date looks wrong. Please check the clock.",
            Location = new Point(12, 20),
            Size = new Size(336, 40)
        };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(192, 75) };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(273, 75) };
        Controls.AddRange(new Control[] { label, ok, cancel });
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>
    /// True when no retries are left or the trial days since the first run are used up.
    /// </summary>
    public bool IsExpired()
    {
        return AppState.maxRetries <= 0
            || (AppState.isRunning && DateTime.Now.Subtract(AppState.firstRunTime).TotalDays > AppState.trialDays);
    }
}
