// Stand-in for the real-time log control library: the static feed that
// writes each message to every RTLog created, from any thread.
using System;
using System.Collections.Generic;

namespace Cysavel.RealTimeLogCtl.SRC
{
    public static class StaticWriter
    {
        public enum Level
        {
            Info = 0,
            Warning = 1,
            Error = 2,
            Debug = 3
        }

        private static readonly object Sync = new object();
        private static readonly List<RTLog> Logs = new List<RTLog>();

        public static void Send(Level level, string text)
        {
            RTLog[] logs;
            lock (Sync)
            {
                logs = Logs.ToArray();
            }
            foreach (RTLog log in logs)
            {
                if (log.IsDisposed)
                {
                    continue;
                }
                if (!log.IsHandleCreated)
                {
                    log.Append(level, text);
                    continue;
                }
                try
                {
                    log.BeginInvoke(new Action(() => log.Append(level, text)));
                }
                catch (InvalidOperationException)
                {
                    // The window was destroyed meanwhile: nothing left to show it in.
                }
            }
        }

        /// <summary>
        /// For another log enum (the program's message classes) with the same numbers: 0 Info,
        /// 1 Warning, 2 Error, 3 Debug; any other number is sent as Info.
        /// </summary>
        public static void Send(Enum level, string text)
        {
            int number = Convert.ToInt32(level);
            Send(Enum.IsDefined(typeof(Level), number) ? (Level)number : Level.Info, text);
        }

        internal static void Register(RTLog log)
        {
            lock (Sync)
            {
                Logs.Add(log);
            }
        }

        internal static void Unregister(RTLog log)
        {
            lock (Sync)
            {
                Logs.Remove(log);
            }
        }
    }
}
