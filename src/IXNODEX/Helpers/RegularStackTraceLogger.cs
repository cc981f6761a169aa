/*
 * Periodically writes the call stack of another thread to the log at Info level. A background
 * watchdog thread sleeps for TimeIntervalMs, suspends the target, captures its stack with file and
 * line information, resumes it and logs the text. The loop never ends on its own.
 */
using System.Security.Principal;
using log4net;
using System.Threading;
using System.Diagnostics;

namespace IXNODEX.Helpers
{
    /// <summary>
    /// Prints the stack trace of the specified Thread in specified intervals.
    /// </summary>
    public class RegularStackTraceLogger
    {
        static readonly ILog _logger = LogManager.GetLogger(typeof(RegularStackTraceLogger));

        Thread _watchdogThread;
        public int TimeIntervalMs { get; set; }
        public Thread StartingThread { get; set; }
        public Thread TargetThread { get; set; }

        object _lock = new object();

        public RegularStackTraceLogger(Thread targetThread, int timeIntervalMs)
        {
            _watchdogThread = new Thread(ThreadMain);
            _watchdogThread.IsBackground = true;
            TargetThread = targetThread;
            TimeIntervalMs = timeIntervalMs;
        }

        public void Start()
        {
            // StartingThread doubles as a started flag. Repeated calls are ignored, so the
            // watchdog thread, which can only be started once, is not started again.
            if (StartingThread != null) return;

            StartingThread = Thread.CurrentThread;
            _watchdogThread.Start();
        }

        void ThreadMain()
        {
            var id = Thread.CurrentThread.ManagedThreadId;

            while (true)
            {
                Thread.Sleep(TimeIntervalMs);

                _logger.Debug("Printing stack trace of Thread " + TargetThread.Name + "...");
                LogThread(TargetThread);

                _logger.Debug("Printing stack trace done.");
            }
        }

        private void LogThread(Thread thread)
        {
            try
            {
                // Suspend throws ThreadStateException when the target is not running, for example
                // not yet started or already finished. That round is skipped and the next interval
                // tries again.
                thread.Suspend();
            }
            catch (ThreadStateException)
            {
                return;
            }
            // Capturing another thread's stack needs it suspended, so Resume comes only after the
            // text is built.
            var stackTrace = new StackTrace(thread, true);
          
            var text = "Current stack trace " + thread.ManagedThreadId + " \"" + thread.Name + "\":\n" + stackTrace + "\n\n" + stackTrace.ToReadableString();
            thread.Resume();

            _logger.Info(text);
        }
    }
}
