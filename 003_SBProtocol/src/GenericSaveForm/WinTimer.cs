/*
 * A periodic timer that raises _Tick on a pool thread every Period milliseconds once started.
 * Start(true) raises the first tick at once instead of after the first period.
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
            _timer = new Timer(state => _Tick?.Invoke());
        }

        public void Start()
        {
            Start(false);
        }

        public void Start(bool tickNow)
        {
            _timer.Change(tickNow ? 0 : Period, Period);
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
