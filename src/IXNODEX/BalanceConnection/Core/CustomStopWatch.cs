/*
 * Reports time since Start or the last Reset, but Elapsed is recomputed from the wall clock only
 * on a one-second timer tick, so it lags by up to a second and stays frozen after Stop.
 */
using System;
using System.Timers;

namespace IXNODEX.BalanceConnection.Core
{
    public class CustomStopWatch
    {
        public TimeSpan Elapsed { get; private set; }
        private DateTime _startDateTime;
        private Timer _timer;

        public CustomStopWatch()
        {
            _timer = new Timer(1000);
            _timer.Elapsed += OnTimerElapsed;
        }

        public void Start()
        {
            _startDateTime = DateTime.Now;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public void Reset()
        {
            _startDateTime = DateTime.Now;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Elapsed = DateTime.Now - _startDateTime;
        }
        
    }
}
