/*
 * Adds helpers to log4net's ILog: Log turns a LogPriority into the matching level call,
 * DebugObject and InfoObject write an object dump, and Elmah logs an error and also mails it to
 * the developers. The Stopwatch overloads return a StopwatchLoggerTmp that starts timing when
 * built and, when disposed, writes the elapsed time through Log, so wrapping code in a using block
 * logs how long it took. When a nonzero limit is exceeded, the message goes out at
 * LogPriorityTooLong instead.
 */
using log4net;
using System;
using System.Diagnostics;

namespace IXNODEX
{
    public static class ExtensionsLogger
    {
        /// <summary>
        /// Times the span from construction to Dispose; every setting but LogPriorityTooLong is
        /// fixed when built.
        /// </summary>
        public class StopwatchLoggerTmp : IDisposable
        {
            #region Properties
            public ILog Logger { get; private set; }
            public LogPriority LogPriority { get; private set; }
            public string Text { get; private set; }
            public int TimeLimitMs { get; private set; }
            public bool WithStacktrace { get; private set; }
            /// <summary>
            /// Read only at Dispose, so it can be changed after construction; defaults to Warn.
            /// </summary>
            public LogPriority LogPriorityTooLong { get; set; } = LogPriority.Warn;
            public TimeSpan Elapsed { get { return _stopwatch.Elapsed; } }
            #endregion


            #region Constructors
            public StopwatchLoggerTmp(ILog logger)
                : this(logger, LogPriority.Debug, 0, "", false)
            {
            }
            public StopwatchLoggerTmp(ILog logger, string text)
                : this(logger, LogPriority.Debug, 0, text, false)
            {
            }
            public StopwatchLoggerTmp(ILog logger, int timeLimitMs, string text)
                : this(logger, LogPriority.Debug, timeLimitMs, text, false)
            {
            }
            public StopwatchLoggerTmp(ILog logger, LogPriority prio, string text)
                : this(logger, prio, 0, text, false)
            {
            }


            /// <summary>
            /// A timeLimitMs of 0 turns the limit off; the shorter constructors use Debug, no limit
            /// and no stack trace unless given.
            /// </summary>
            public StopwatchLoggerTmp(ILog logger, LogPriority prio, int timeLimitMs, string text, bool withStacktrace = false)
            {
                Logger = logger;
                Text = text;
                LogPriority = prio;
                TimeLimitMs = timeLimitMs;
                _stopwatch = System.Diagnostics.Stopwatch.StartNew();
                WithStacktrace = withStacktrace;
            }

            #endregion

            #region CTor / Dispose
            ~StopwatchLoggerTmp()
            {
                Dispose(false);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (_disposed) return;

                // Only an explicit Dispose writes a message; from the finalizer the object is just
                // marked disposed.
                if (disposing)
                {
                    var elapsed = Elapsed;
                    // Example: limit 200 and 350.4 ms elapsed gives "text: 350.4 [TOO LONG, limit:
                    // 200]" at LogPriorityTooLong; 150 ms gives "text: 00:00:00.1500000" at
                    // LogPriority, since a TimeSpan is printed there.
                    if (TimeLimitMs != 0 && elapsed.TotalMilliseconds > TimeLimitMs)
                        Logger.Log(LogPriorityTooLong, Text + ": " + elapsed.TotalMilliseconds + " [TOO LONG, limit: " + TimeLimitMs + "]" +
                            (WithStacktrace ? "\nStacktrace:\n" + new StackTrace().ToReadableString() : ""));
                    else
                        Logger.Log(LogPriority, Text + ": " + elapsed);
                }

                _disposed = true;
            }
            #endregion

            bool _disposed = false;

            // members
            Stopwatch _stopwatch;
        }


        #region public static
        /// <summary>
        /// The error is logged before mailing, so it is kept even if sending fails, and a send
        /// failure is logged instead of thrown; with ex null only msg and a trailing space are
        /// mailed.
        /// </summary>
        public static void Elmah(this ILog logger, string msg, Exception ex = null)
        {
            logger.Error(msg, ex);

            try
            {
                EMail.SendToDevelopersTeam(msg + " " + ex?.Flatten());
            }
            catch (Exception exc)
            {
                logger.Error("Could not send email to developer: ", exc);
            }
        }
        public static void DebugObject(this ILog logger, Object obj, int maxDepth = 10)
        {
            logger.Debug(Helper.Reflection.GetObjectAsString(obj, maxDepth, null, false));
        }
        public static void InfoObject(this ILog logger, Object obj, int maxDepth = 10)
        {
            logger.Info(Helper.Reflection.GetObjectAsString(obj, maxDepth, null, false));
        }
        /// <summary>
        /// None writes nothing; any value not handled below is written at Error with a "Wrong Log
        /// level" prefix so the text is not lost.
        /// </summary>
        public static void Log(this ILog logger, LogPriority priority, string text)
        {
            if (priority == LogPriority.None)
                return;

            if (priority == LogPriority.Warn)
                logger.Warn(text);
            else if (priority == LogPriority.Error)
                logger.Error(text);
            else if (priority == LogPriority.Debug)
                logger.Debug(text);
            else if (priority == LogPriority.Info)
                logger.Info(text);
            else
                logger.Error("Wrong Log level: " + text);
        }
        public static StopwatchLoggerTmp Stopwatch(this ILog logger)
        {
            return new StopwatchLoggerTmp(logger);
        }
        public static StopwatchLoggerTmp Stopwatch(this ILog logger, string text)
        {
            return new StopwatchLoggerTmp(logger, text);
        }
        public static StopwatchLoggerTmp Stopwatch(this ILog logger, int timeLimitMs, string text)
        {
            return new StopwatchLoggerTmp(logger, timeLimitMs, text);
        }
        public static StopwatchLoggerTmp Stopwatch(this ILog logger, LogPriority prio, string text)
        {
            return new StopwatchLoggerTmp(logger, prio, text);
        }
        /// <summary>
        /// Only this overload can ask for a stack trace, which is added only to the too-long
        /// message.
        /// </summary>
        public static StopwatchLoggerTmp Stopwatch(this ILog logger, LogPriority prio, int timeLimitMs, string text, bool withStacktrace = false)
        {
            return new StopwatchLoggerTmp(logger, prio, timeLimitMs, text, withStacktrace);
        }
        #endregion
    }
}
