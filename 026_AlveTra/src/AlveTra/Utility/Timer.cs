/*
 * Wraps AsyncTimer behind settable Interval, Delay and Elapsed. Each Start replaces any running
 * AsyncTimer with one built from the current values.
 */
using System;
using System.Threading.Tasks;

namespace AlveTra.Utility
{
    public class Timer
    {
        private AsyncTimer _asyncTimer;
        public int Interval { get; set; }
        public int Delay { get; set; }

        public Func<Task> Elapsed;
        public Timer(int miliseconds)
        {
            Interval = miliseconds;
        }

        public Timer()
        {
        }

        public void Start()
        {
            DisposeTimer();
            _asyncTimer = new AsyncTimer(Elapsed, Delay, Interval);
        }

        public void Stop()
        {
            DisposeTimer();
        }

        /// <summary>
        /// Disposing cancels the old loop, and clearing the field makes repeated Stop calls
        /// harmless.
        /// </summary>
        private void DisposeTimer()
        {
            _asyncTimer?.Dispose();
            _asyncTimer = null;
        }
    }
}
