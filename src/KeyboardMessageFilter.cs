/*
 * Turns keys pressed anywhere in the main window into its calls: F12 shows or hides the live log,
 * and any key while the machine list has the focus makes the list blink.
 */
using System.Windows.Forms;

public class KeyboardMessageFilter : IMessageFilter
{
    private const int WM_KEYDOWN = 0x0100;
    private readonly MainForm2 _form;

    public KeyboardMessageFilter(MainForm2 form)
    {
        _form = form;
    }

    public bool PreFilterMessage(ref Message m)
    {
        if (m.Msg != WM_KEYDOWN || !_form.ContainsFocus)
        {
            return false;
        }
        Keys key = (Keys)(int)m.WParam & Keys.KeyCode;
        if (key == Keys.F12)
        {
            _form.ToggleLog();
            return true;
        }
        if (_form.IsListFocused())
        {
            _form.StartBlink();
        }
        return false;
    }
}
