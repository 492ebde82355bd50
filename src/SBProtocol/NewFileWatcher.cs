/*
 * Reports a file in a watched directory tree once for each burst of change notifications. Every
 * Changed event for a path with an extension is recorded with its time, and FileReady fires only
 * the first time that path is seen. Entries older than TimeoutMs are purged at the start of each
 * event, so a change after the timeout fires FileReady again. Nothing is reported until
 * SetWatchDirectory has been called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SBProtocol
{
    public class NewFileWatcher : IDisposable
    {
        FileSystemWatcher fsw = new FileSystemWatcher()
        {
            IncludeSubdirectories = true,
        };

        Dictionary<string, WatchFileContainer> watchedFiles = new Dictionary<string, WatchFileContainer>();
        private int _TimeoutMs = 1000;
        public int TimeoutMs
        {
            get { return _TimeoutMs; }
            set { _TimeoutMs = value; }
        }

        public Action<string> FileReady;

        public void SetWatchDirectory(string dir)
        {
            try
            {
                fsw.Path = dir;
                fsw.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite;
                fsw.Filter = "*.*";
                // Removing the handler before adding it keeps a single subscription when the
                // directory is set more than once.
                fsw.Changed -= new FileSystemEventHandler(FswChangedHandler);
                fsw.Changed += new FileSystemEventHandler(FswChangedHandler);

                fsw.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                // Errors such as a nonexistent directory are shown in a message box and not thrown
                // to the caller.
                MessageBox.Show(ex.Message, "Solvivia CDS", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void FswChangedHandler(Object sender, FileSystemEventArgs e)
        {
            string fileName = e.FullPath;
            // Paths without an extension, such as most directories, are ignored.
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
                return;
            if (fileName == null) return;
            clearOldEntries();
            // With TimeoutMs at 1000, writes to a.txt at 0 ms and 400 ms raise one FileReady,
            // because the timestamp is not refreshed. A write at 1500 ms finds the entry purged
            // and raises another.
            if (!watchedFiles.ContainsKey(fileName))
            {
                var tmp = new WatchFileContainer
                    {
                        Timestamp = DateTime.Now,
                        FileName = fileName
                    };
                watchedFiles.Add(fileName, tmp);

                if (FileReady != null)
                    FileReady(fileName);
            }
        }

        void clearOldEntries()
        {
            List<string> removeKeyList = new List<string>();
            foreach (string fileName in watchedFiles.Keys)
            {
                DateTime dt = watchedFiles[fileName].Timestamp;
                if ((DateTime.Now - dt).TotalMilliseconds > this.TimeoutMs)
                {
                    removeKeyList.Add(fileName);
                }
            }
            // Keys are collected first because removing entries while enumerating the dictionary's
            // keys would throw.
            removeKeyList.ForEach(s => watchedFiles.Remove(s));
        }

        public void Dispose()
        {
            try
            {
                fsw.Changed -= new FileSystemEventHandler(FswChangedHandler);
            }
            catch { }
            try
            {
                fsw.Dispose();
            }
            catch { }
        }

        public class WatchFileContainer
        {
            public DateTime Timestamp;
            public string FileName;
        }
    }
}
