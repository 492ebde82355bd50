/*
 * A small modal dialog that shows what a running job is doing, with an optional Cancel button.
 * WaitAction hears how the dialog was closed. Waiter runs one job behind such a dialog and closes
 * it when the job ends.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WaitCtl.Controls
{
    public class WaitForm : Form
    {
        private readonly Label _message = new Label();
        private readonly Button _cancel = new Button();

        public Action<DialogResult, int, Keys> WaitAction;

        public WaitForm(bool showCancel)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 90);
            _message.SetBounds(12, 12, 336, 36);
            _cancel.SetBounds(273, 56, 75, 23);
            _cancel.Text = "Cancel";
            _cancel.Click += (s, e) => WaitAction?.Invoke(DialogResult.Cancel, 0, Keys.None);
            Controls.Add(_message);
            Controls.Add(_cancel);
            ShowCancel(showCancel);
        }

        public void DisplayMessage(string text)
        {
            DisplayMessage(text, SystemColors.ControlText);
        }

        public void DisplayMessage(string text, Color color)
        {
            _message.ForeColor = color;
            _message.Text = text;
        }

        public void ShowCancel(bool show)
        {
            _cancel.Visible = show;
        }
    }

    public static class Waiter
    {
        /// <summary>
        /// Runs work on a worker task while a wait dialog shows text, checking every pollMs
        /// milliseconds whether the work has ended; an exception of the work is thrown here.
        /// </summary>
        public static void Wait(Action work, string text, int pollMs)
        {
            Task task = Task.Run(work);
            using (WaitForm frm = new WaitForm(false))
            using (Timer timer = new Timer())
            {
                frm.DisplayMessage(text ?? string.Empty);
                timer.Interval = Math.Max(1, pollMs);
                timer.Tick += (s, e) =>
                {
                    if (task.IsCompleted)
                    {
                        timer.Stop();
                        frm.Close();
                    }
                };
                frm.Shown += (s, e) => timer.Start();
                frm.ShowDialog();
            }
            task.GetAwaiter().GetResult();
        }
    }
}
