// Stand-in for the real-time log control library: a read-only list of
// time-stamped lines that StaticWriter fills, optionally copied to logs/rtlog.txt beside the exe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Cysavel.RealTimeLogCtl.SRC
{
    public class RTLog : UserControl
    {
        private static readonly object FileLock = new object();

        private readonly ListBox _list;

        /// <summary>
        /// True puts the newest line first; false appends it at the bottom and scrolls to it.
        /// </summary>
        public bool LastOnTop { get; set; }

        /// <summary>
        /// True also appends each line to logs/rtlog.txt in the program's folder.
        /// </summary>
        public bool WithWritingToFile { get; set; }

        public RTLog()
        {
            _list = new ListBox
            {
                Dock = DockStyle.Fill,
                HorizontalScrollbar = true,
                IntegralHeight = false,
                SelectionMode = SelectionMode.None
            };
            Controls.Add(_list);
            StaticWriter.Register(this);
        }

        /// <summary>
        /// Adds one message (each of its text lines becomes a list line); call on the UI thread.
        /// </summary>
        internal void Append(StaticWriter.Level level, string text)
        {
            string stamp = DateTime.Now.ToString("HH:mm:ss") + " " + level + ": ";
            string[] parts = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            List<string> lines = new List<string>();
            foreach (string part in parts)
            {
                lines.Add(stamp + part);
            }

            _list.BeginUpdate();
            if (LastOnTop)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    _list.Items.Insert(i, lines[i]);
                }
                _list.TopIndex = 0;
            }
            else
            {
                foreach (string line in lines)
                {
                    _list.Items.Add(line);
                }
                _list.TopIndex = _list.Items.Count - 1;
            }
            _list.EndUpdate();

            if (WithWritingToFile)
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                lock (FileLock)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllLines(Path.Combine(dir, "rtlog.txt"), lines);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StaticWriter.Unregister(this);
            }
            base.Dispose(disposing);
        }
    }
}
