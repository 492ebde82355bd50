/*
 * Base of the main window: it keeps the window's place and size in the file SettFileName beside
 * the program, restores them on the next start (at least Offset pixels inside the screen), and
 * paints the background as a gradient to SecondColor when UseGradientColor is on.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GenericSaveForm
{
    public class GenericSavForm : Form
    {
        public string SettFileName { get; set; }
        public int Offset { get; set; }
        public Color SecondColor { get; set; } = SystemColors.Control;
        public bool UseGradientColor { get; set; }

        private string SettPath
        {
            get { return Path.Combine(Application.StartupPath, SettFileName); }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!string.IsNullOrEmpty(SettFileName) && File.Exists(SettPath))
            {
                try
                {
                    string[] v = File.ReadAllText(SettPath).Split(',');
                    Rectangle r = new Rectangle(int.Parse(v[0], CultureInfo.InvariantCulture), int.Parse(v[1], CultureInfo.InvariantCulture),
                        int.Parse(v[2], CultureInfo.InvariantCulture), int.Parse(v[3], CultureInfo.InvariantCulture));
                    Rectangle screen = Screen.FromRectangle(r).WorkingArea;
                    r.Width = Math.Min(r.Width, screen.Width - 2 * Offset);
                    r.Height = Math.Min(r.Height, screen.Height - 2 * Offset);
                    r.X = Math.Max(screen.Left + Offset, Math.Min(r.X, screen.Right - Offset - r.Width));
                    r.Y = Math.Max(screen.Top + Offset, Math.Min(r.Y, screen.Bottom - Offset - r.Height));
                    StartPosition = FormStartPosition.Manual;
                    Bounds = r;
                    if (v.Length > 4 && v[4] == FormWindowState.Maximized.ToString())
                    {
                        WindowState = FormWindowState.Maximized;
                    }
                }
                catch (Exception)
                {
                    // An unreadable file leaves the designer's place and size.
                }
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || string.IsNullOrEmpty(SettFileName))
            {
                return;
            }
            try
            {
                Rectangle r = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
                File.WriteAllText(SettPath, string.Join(",", r.X, r.Y, r.Width, r.Height, WindowState));
            }
            catch (Exception)
            {
                // The place is only a convenience; a read-only folder keeps the old one.
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!UseGradientColor || ClientRectangle.Width == 0 || ClientRectangle.Height == 0)
            {
                base.OnPaintBackground(e);
                return;
            }
            using (Brush brush = new LinearGradientBrush(ClientRectangle, BackColor, SecondColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
