using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataEngine.SRC.Containers.Settings;

/// <summary>
/// Edits the extra lines printed on the clearance report (PrintingSettings.lines), one per row;
/// OK saves them.
/// </summary>
public class LinesEditorForm : Form
{
    private readonly TextBox _lines = new TextBox();

    public LinesEditorForm()
    {
        Text = "Print lines";
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(400, 260);
        _lines.Multiline = true;
        _lines.ScrollBars = ScrollBars.Vertical;
        _lines.SetBounds(12, 12, 376, 200);
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 225) };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 225) };
        ok.Click += (s, e) => SaveLines();
        Controls.AddRange(new Control[] { _lines, ok, cancel });
        CancelButton = cancel;
        PrintingSettings settings = PrintingSettings.Restore();
        if (settings.lines != null)
        {
            _lines.Lines = settings.lines.ToArray();
        }
    }

    public void SaveLines()
    {
        PrintingSettings settings = PrintingSettings.Restore();
        settings.lines = _lines.Lines.ToList();
        settings.Save();
    }
}
