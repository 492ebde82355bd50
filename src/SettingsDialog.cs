/*
 * Shows a fixed-size modal dialog with two numeric boxes labelled From and To, closed by OK or
 * Cancel. After it closes, callers read the two numbers as ints through ReadFirstValue and
 * ReadSecondValue.
 */
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Asks for a range of machine numbers, from the first value to the second.
/// </summary>
public class SettingsDialog : Form
{
    private readonly NumericUpDown _first = new NumericUpDown();
    private readonly NumericUpDown _second = new NumericUpDown();

    public SettingsDialog()
    {
        Text = "Add machines";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(260, 110);
        // NumericUpDown allows at most 100 by default; raising both maximums to int.MaxValue lets
        // any non-negative int be entered.
        _first.Maximum = _second.Maximum = int.MaxValue;
        _first.SetBounds(70, 12, 170, 20);
        _second.SetBounds(70, 42, 170, 20);
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(84, 75) };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(165, 75) };
        Controls.AddRange(new Control[]
        {
            new Label { Text = "From", Location = new Point(12, 14), AutoSize = true }, _first,
            new Label { Text = "To", Location = new Point(12, 44), AutoSize = true }, _second,
            ok, cancel
        });
        // Enter presses OK and Escape presses Cancel, and each button's DialogResult closes the
        // dialog when it is shown modally.
        AcceptButton = ok;
        CancelButton = cancel;
    }

    /// <summary>
    /// Value cannot exceed int.MaxValue, so this cast cannot overflow.
    /// </summary>
    public int ReadFirstValue()
    {
        return (int)_first.Value;
    }

    public int ReadSecondValue()
    {
        return (int)_second.Value;
    }
}
