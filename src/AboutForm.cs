/*
 * Builds a fixed-size About dialog, centred on its owner, that shows the executing assembly's name
 * and version.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Help > About: the program's name and version.
/// </summary>
public class AboutForm : Form
{
    public AboutForm()
    {
        AssemblyName name = Assembly.GetExecutingAssembly().GetName();
        Text = "About";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(300, 110);
        Label label = new Label { Text = name.Name + " " + name.Version, AutoSize = true, Location = new Point(12, 20) };
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(213, 75) };
        Controls.Add(label);
        Controls.Add(ok);
        // Registering one button as both accept and cancel button makes Enter and Esc each close
        // the form with DialogResult.OK.
        AcceptButton = ok;
        CancelButton = ok;
    }
}
