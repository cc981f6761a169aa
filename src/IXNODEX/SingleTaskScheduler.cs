/*
 * Keeps delayed one-shot tasks until they have run. Execute wraps an action in a ScheduledTask,
 * stores it keyed by the action delegate and starts its timer. RemoveFinishedTask drops the entry
 * when the task reports completion. The static constructor creates a shared Global instance.
 */
using System;
using System.Collections.Concurrent;

namespace IXNODEX
{
    public class SingleTaskScheduler
    {
        public static SingleTaskScheduler Global { get; private set; }

        static SingleTaskScheduler()
        {
            Global = new SingleTaskScheduler();
        }

        private readonly ConcurrentDictionary<Action, ScheduledTask> _scheduledTasks = new ConcurrentDictionary<Action, ScheduledTask>();

        public void Execute(Action action, int timeoutMs)
        {
            var st = new ScheduledTask(action, timeoutMs);
            // Subscribing before the timer starts is needed, because ScheduledTask ignores ticks
            // while TaskComplete has no handler.
            st.TaskComplete += RemoveFinishedTask;

            // A delegate already present is not added again, but the new task's timer is still
            // started.
            _scheduledTasks.TryAdd(action, st);
            st.Timer.Start();
        }

        void RemoveFinishedTask(object sender, EventArgs e)
        {
            var st = (ScheduledTask)sender;
            st.TaskComplete -= RemoveFinishedTask;

            ScheduledTask dummy;
            _scheduledTasks.TryRemove(st.Action, out dummy);
        }

        public void ExecuteGC(int timeoutMs)
        {
            // Schedules GC.Collect to run once after timeoutMs.
            Execute(() => { GC.Collect(); }, timeoutMs);
        }
    }
}
