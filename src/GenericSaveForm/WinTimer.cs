/*
 * A timer that raises _Tick on a pool thread every Period milliseconds once started; Start(false)
 * raises it once, a period after the start. A tick that comes while the last one still runs is
 * skipped, as a window timer's would be.
 */
using System;
using System.Threading;

namespace GenericSaveForm
{
    public delegate void TickDelegate();

    public enum CommState
    {
        Closed,
        Send_recv
    }

    public class WinTimer : IDisposable
    {
        private Timer _timer;
        public int Period = 1000;
        public event TickDelegate _Tick;

        public WinTimer()
        {
            _timer = new Timer(state =>
            {
                if (!Monitor.TryEnter(_timer))
                    return;
                try
                {
                    _Tick?.Invoke();
                }
                finally
                {
                    Monitor.Exit(_timer);
                }
            });
        }

        public void Start()
        {
            Start(true);
        }

        public void Start(bool repeat)
        {
            _timer.Change(Period, repeat ? Period : Timeout.Infinite);
        }

        public void Stop()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
