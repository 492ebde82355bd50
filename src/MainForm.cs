using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Shows a ticket's image, scaled to fit the window.
/// </summary>
public class MainForm : Form
{
    private readonly PictureBox _picture = new PictureBox();

    public MainForm()
    {
        Text = "Image";
        ClientSize = new Size(640, 480);
        StartPosition = FormStartPosition.CenterParent;
        _picture.Dock = DockStyle.Fill;
        _picture.SizeMode = PictureBoxSizeMode.Zoom;
        Controls.Add(_picture);
    }

    public void LoadImageFile(string path)
    {
        // The bytes are copied first so the file is not kept open while the window shows it.
        _picture.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
        Text = Path.GetFileName(path);
    }
}
