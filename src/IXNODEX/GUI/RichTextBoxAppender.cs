/*
 * Receives log4net events and writes each one that passes its filters into a RichTextBox as a
 * formatted, colour-coded line. RefreshFilter compiles the name patterns from AddLoggerSetting and
 * the built-in switches into four match lists. DoAppend checks those lists on every event, and
 * they stay empty until RefreshFilter runs. Formatting and colour are worked out on the logging
 * thread, and the append is then handed to the text box's thread.
 */
namespace IXNODEX.GUI
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Threading;
	using System.Windows.Forms;
	using log4net.Appender;
	using log4net.Core;

	public class RichTextBoxAppender : IAppender
	{
		public string Name { get; set; }

		public RichTextBox RichTextBox { get; set; }

		public Func<LoggingEvent, string> Formatter { get; set; }

		public Func<LoggingEvent, bool> Filter { get; set; }

		/// <summary>
		/// Each setting silences the loggers whose names match its pattern. A setting whose level
		/// is below Threshold is ignored.
		/// </summary>
		public List<LoggerSetting> LoggerSettings { get; private set; } = new List<LoggerSetting>();

		public void AddLoggerSetting(Level level, string loggerNamePattern)
		{
			LoggerSettings.Add(new LoggerSetting() { Level = level, Name = loggerNamePattern });
			// Rebuilds the lists at once so the new setting takes effect.
			RefreshFilter();
		}

		public int TextLimit { get; set; }
		public bool Enabled { get; set; }
		public Thread LimitToThread { get; set; }
		public Level Threshold { get; set; }

		public bool FilterTrashLikeNHibernate { get; set; }
		public bool FilterNameSuffixEnabled { get; set; }
		public string FilterNameSuffix { get; set; }

		public RichTextBoxAppender(RichTextBox rtb)
		{
			// By default the formatter keeps the last name segment, removes the name suffix and
			// pads the name to 20 columns.
			Formatter = RichTextBoxAppender.StringFormatter_Plain(onlyLastPartOfName: true, displayNameSuffix: false, maxNameLength: 20);
			RichTextBox = rtb.ThrowIfNull();
			Threshold = Level.All;
			TextLimit = 10000;
			Enabled = true;
		}

		public void Close()
		{
		}

		/// <summary>
		/// Must be called again after changing Threshold, FilterTrashLikeNHibernate or the
		/// name-suffix options, because DoAppend reads only the lists built here.
		/// </summary>
		public void RefreshFilter()
		{
			var inactiveLoggerExacts = new List<string>();
			var inactiveLoggerContains = new List<string>();
			var inactiveLoggerPrefixes = new List<string>();
			var inactiveLoggerSuffixes = new List<string>();

			if (FilterTrashLikeNHibernate)
			{
				inactiveLoggerContains.Add("NHibernate");
			}
			if (FilterNameSuffix != null && FilterNameSuffixEnabled)
			{
				string suffixPattern = Helper.Logger.GetNameSuffixPattern(FilterNameSuffix, false);
				inactiveLoggerSuffixes.Add(suffixPattern);
			}

			foreach (var setting in LoggerSettings)
			{
				if (setting.Level < Threshold)
					continue;
				// A leading and a trailing "*" mean contains, only a leading "*" means ends-with,
				// only a trailing "*" means starts-with, and no "*" means an exact match, so
				// "Foo*" silences "FooBar". A lone "*" trims to an empty string, which every name
				// contains, so it silences all loggers.
				if (setting.Name.StartsWith("*") && setting.Name.EndsWith("*"))
					inactiveLoggerContains.Add(setting.Name.Trim('*'));
				else if (setting.Name.StartsWith("*"))
					inactiveLoggerSuffixes.Add(setting.Name.Trim('*'));
				else if (setting.Name.EndsWith("*"))
					inactiveLoggerPrefixes.Add(setting.Name.Trim('*'));
				else
					inactiveLoggerExacts.Add(setting.Name);
			}

			// Empty lists become null so that DoAppend can skip their loops.
			_inactiveLoggerExacts = inactiveLoggerExacts.Count == 0 ? null : inactiveLoggerExacts;
			_inactiveLoggerContains = inactiveLoggerContains.Count == 0 ? null : inactiveLoggerContains;
			_inactiveLoggerPrefixes = inactiveLoggerPrefixes.Count == 0 ? null : inactiveLoggerPrefixes;
			_inactiveLoggerSuffixes = inactiveLoggerSuffixes.Count == 0 ? null : inactiveLoggerSuffixes;
		}

		private List<string> _inactiveLoggerExacts;
		private List<string> _inactiveLoggerContains;
		private List<string> _inactiveLoggerPrefixes;
		private List<string> _inactiveLoggerSuffixes;

		/// <summary>
		/// Any failed check returns without writing anything. The custom Filter gets the last say,
		/// after the level, thread and name checks.
		/// </summary>
		public void DoAppend(LoggingEvent loggingEvent)
		{
			if (!Enabled)
				return;

			var loggerName = loggingEvent.LoggerName;

			// if this level is below the current threshold, skip it
			if (loggingEvent.Level.CompareTo(Threshold) < 0)
				return;

			// When LimitToThread is set, only events logged on that thread are shown.
			if (LimitToThread != null && !Thread.CurrentThread.SafeEquals(LimitToThread))
				return;

			var inactiveLoggerExacts = _inactiveLoggerExacts;
			if (inactiveLoggerExacts != null)
			{
				foreach (var logger in inactiveLoggerExacts)
				{
					if (loggerName == logger)
						return;
				}
			}
			var inactiveLoggerContains = _inactiveLoggerContains;
			if (inactiveLoggerContains != null)
			{
				foreach (var logger in inactiveLoggerContains)
				{
					if (loggerName.Contains(logger))
						return;
				}
			}
			var inactiveLoggerPrefixes = _inactiveLoggerPrefixes;
			if (inactiveLoggerPrefixes != null)
			{
				foreach (var logger in inactiveLoggerPrefixes)
				{
					if (loggerName.StartsWith(logger))
						return;
				}
			}
			var inactiveLoggerSuffixes = _inactiveLoggerSuffixes;
			if (inactiveLoggerSuffixes != null)
			{
				foreach (var logger in inactiveLoggerSuffixes)
				{
					if (loggerName.EndsWith(logger))
						return;
				}
			}

			if (Filter != null)
			{
				if (!Filter(loggingEvent))
					return;
			}

			// Formatting and colour are both worked out here on the logging thread, so the queued
			// append only touches the text box.
			string logMessage = Formatter(loggingEvent);
			Color color = this.ResolveColor(loggingEvent);

			RichTextBox.BeginInvokeIfRequired(x => RichTextBox.AppendText(logMessage, color, true, TextLimit), true);
		}

		private Color ResolveColor(LoggingEvent loggingEvent)
		{
			Level level = loggingEvent.Level;
			return GetColorForLevel(level);
		}

		/// <summary>
		/// Matches by level name, so INFO, FATAL and any other name come out black.
		/// </summary>
		public static Color GetColorForLevel(Level lvl)
		{
			switch (lvl.Name)
			{
				case "DEBUG":
					return Color.DarkGray;
				case "WARN":
					return Color.OrangeRed;
				case "ERROR":
					return Color.Red;
				default:
					return Color.Black;
			}
		}

		public static string StringFormatter_Name(LoggingEvent loggingEvent)
		{
			string message = loggingEvent.MessageObject.ToString();
			return string.Format("{0} - {1}: {2}\n", loggingEvent.LoggerName, loggingEvent.Level.Name, message);
		}

		/// <summary>
		/// For example, "App.Data.OrderRepository" with onlyLastPartOfName becomes
		/// "OrderRepository". Truncate then shortens it to maxNameLength, and the format pads it to
		/// 20 columns before " - " and the message.
		/// </summary>
		public static Func<LoggingEvent, string> StringFormatter_Plain(bool onlyLastPartOfName, bool displayNameSuffix, int maxNameLength)
		{
			return new Func<LoggingEvent, string>(loggingEvent =>
			{
				string message = loggingEvent.MessageObject.ToString();
				var loggerName = loggingEvent.LoggerName;
				if (onlyLastPartOfName)
				{
					loggerName = loggerName.Split('.').LastOrDefault() ?? loggerName;
				}
				if (!displayNameSuffix)
				{
					loggerName = Helper.Logger.RemoveNameSuffix(loggerName);
				}
				return string.Format("{0,-20} - {1}\n", loggerName.Truncate(maxNameLength), message);
			});
		}

		public class LoggerSetting
		{
			public Level Level { get; set; }
			public string Name { get; set; }
		}
	}
}
