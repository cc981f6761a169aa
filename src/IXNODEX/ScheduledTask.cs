/*
 * Runs an action once after a delay, using a System.Timers.Timer, and then raises TaskComplete so
 * the owner can drop the task. The timer is created stopped, so the owner must subscribe to
 * TaskComplete and then start Timer.
 */
using System;

namespace IXNODEX
{
    public class ScheduledTask
    {
        internal readonly Action Action;
        internal EventHandler TaskComplete;
        internal System.Timers.Timer Timer;

        public ScheduledTask(Action action, int timeoutMs)
        {
            Action = action;
            Timer = new System.Timers.Timer() { Interval = timeoutMs };
            Timer.Elapsed += TimerElapsed;
        }

        void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (Timer == null || Timer != sender)
                return;

            // With no subscriber, the tick is ignored and the timer stays running, so it fires
            // again after each interval.
            if (TaskComplete == null)
                return;

            Timer.Stop();
            Timer.Elapsed -= TimerElapsed;

            // Once Timer is null, any tick already queued returns at the first check, so the
            // action runs only once.
            Timer = null;

            Action();
            TaskComplete(this, EventArgs.Empty);
        }
    }
}
