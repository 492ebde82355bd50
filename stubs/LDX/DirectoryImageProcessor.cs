// Stand-in for the LIDIX sorting counter SDK (LDX), image folder watcher: Start remembers a folder
// and watches it by itself until Stop; every half second, and at each Tick the program makes, it
// reports through the log every image file that appeared there since Start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LDX.SRC.DataClasses;

namespace LDX.SRC.ImageProc
{
    public class DirectoryImageProcessor
    {
        private static readonly string[] ImageExtensions = { ".bmp", ".jpg", ".jpeg", ".png", ".gif", ".tif", ".tiff" };

        private readonly ILogLDX _log;
        private readonly object _sync = new object();
        private readonly HashSet<string> _seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private string _folder;
        private System.Threading.Timer _timer;

        public DirectoryImageProcessor(ILogLDX log)
        {
            _log = log;
        }

        /// <summary>
        /// Images already in the folder count as seen.
        /// </summary>
        public void Start(string path)
        {
            lock (_sync)
            {
                _folder = path;
                _seen.Clear();
                _seen.UnionWith(FindImages());
                _timer?.Dispose();
                _timer = new System.Threading.Timer(_ => Tick(), null, 500, 500);
            }
        }

        public void Stop()
        {
            lock (_sync)
            {
                _folder = null;
                _seen.Clear();
                _timer?.Dispose();
                _timer = null;
            }
        }

        public void Tick()
        {
            List<string> found;
            lock (_sync)
            {
                found = FindImages().Where(f => _seen.Add(f)).ToList();
            }
            foreach (string file in found)
            {
                _log.SendAsync(MessageLevel.Info, "New image: " + file);
            }
        }

        private IEnumerable<string> FindImages()
        {
            if (_folder == null || !Directory.Exists(_folder))
            {
                return Enumerable.Empty<string>();
            }
            return Directory.GetFiles(_folder)
                .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
        }
    }
}
