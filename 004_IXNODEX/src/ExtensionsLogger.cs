/*
 * Sends log text to a log4net ILog at a chosen LogPriority, and times a block of code. Each
 * Stopwatch overload builds a StopwatchLoggerTmp, which starts timing in its constructor and
 * writes one log entry with the elapsed time when disposed, so it is meant to wrap the measured
 * code in a using block. On disposal the timer picks its normal priority or LogPriorityTooLong,
 * depending on TimeLimitMs.
 */
using System;
using log4net;


namespace IXNODEX
{
	public static class ExtensionsLogger
	{
		/// <summary>
		/// LogPriority.None writes nothing, while a value outside the listed cases is still written
		/// as an error prefixed with "Wrong Log level", so it is not lost.
		/// </summary>
		public static void Log(this ILog logger, LogPriority priority, string text) {
			switch (priority) {
			case LogPriority.None:
				break;
			case LogPriority.Warn:
				logger.Warn(text);
				break;
			case LogPriority.Error:
				logger.Error(text);
				break;
			case LogPriority.Debug:
				logger.Debug(text);
				break;
			case LogPriority.Info:
				logger.Info(text);
				break;
			default:
				logger.Error("Wrong Log level: " + text);
				break;
			}
		}


		/// <summary>
		/// Create a stopwatch which then logs how long something has taken.
		/// Usage:
		/// <code>using (logger.Stopwatch()) {...}</code>
		/// </summary>
		/// <returns></returns>
		public static StopwatchLoggerTmp Stopwatch(this ILog logger) {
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
		public static StopwatchLoggerTmp Stopwatch(this ILog logger, LogPriority prio, int timeLimitMs, string text, bool withStacktrace = false)
		{
			return new StopwatchLoggerTmp(logger, prio, timeLimitMs, text, withStacktrace);
		}
		public class StopwatchLoggerTmp : IDisposable
		{
			public ILog Logger { get; private set; }
			public LogPriority LogPriority { get; private set; }
			public string Text { get; private set; }
			public int TimeLimitMs { get; private set; }
			public bool WithStacktrace { get; private set; }
			public TimeSpan Elapsed { get { return _stopwatch.Elapsed; } }

			/// <summary>
			/// The shorter constructors default to Debug priority, no stack trace and TimeLimitMs
			/// 0, and a limit of 0 turns off the limit check in Dispose.
			/// </summary>
			public StopwatchLoggerTmp(ILog logger) : this(logger, LogPriority.Debug, 0, "", false) { }
			public StopwatchLoggerTmp(ILog logger, string text) : this(logger, LogPriority.Debug, 0, text, false) { }
			public StopwatchLoggerTmp(ILog logger, int timeLimitMs, string text) : this(logger, LogPriority.Debug, timeLimitMs, text, false) { }
			public StopwatchLoggerTmp(ILog logger, LogPriority prio, string text) : this(logger, prio, 0, text, false) { }
			/// <summary>
			/// This is read only at Dispose, so setting it any time before the using block ends
			/// still takes effect.
			/// </summary>
			public LogPriority LogPriorityTooLong { get; set; } = LogPriority.Warn;

			public StopwatchLoggerTmp(ILog logger, LogPriority prio, int timeLimitMs, string text, bool withStacktrace = false) {
				Logger = logger;
				Text = text;
				LogPriority = prio;
				TimeLimitMs = timeLimitMs;
				_stopwatch = System.Diagnostics.Stopwatch.StartNew();
				WithStacktrace = withStacktrace;
			}
			private System.Diagnostics.Stopwatch _stopwatch;

			/// <summary>
			/// The finalizer passes false, so a timer that is never disposed writes no log entry.
			/// </summary>
			~StopwatchLoggerTmp() {
				this.Dispose(false);
			}
			public void Dispose() {
				this.Dispose(true);
				GC.SuppressFinalize(this);
			}

			private bool _disposed = false;
			protected virtual void Dispose(bool disposing) {
				if (this._disposed) {
					return;
				}
				if (disposing) {
					var time = Elapsed;

					// Example: with a limit of 100 and 150.3 ms elapsed, this writes "text: 150.3
					// [TOO LONG, limit: 100]" at LogPriorityTooLong. Within the limit, the elapsed
					// TimeSpan is written in its own format at LogPriority.
					if (TimeLimitMs != 0 && time.TotalMilliseconds > TimeLimitMs)
						Logger.Log(LogPriorityTooLong, Text + ": " + time.TotalMilliseconds  + " [TOO LONG, limit: " + TimeLimitMs + "]" + (!WithStacktrace ? "" : "\nStacktrace:\n" + new System.Diagnostics.StackTrace().ToReadableString()));
					else
						Logger.Log(LogPriority, Text + ": " + time);
				}
				this._disposed = true;
			}
		}


	}

}
