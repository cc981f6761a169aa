/*
 * Captures rendered log4net events in an in-memory buffer and raises Log for each one.
 * MakeTemporary builds an instance with a threshold, a pattern layout and an optional logger-name
 * filter, then attaches it to the root logger of the default repository so it receives events from
 * every logger; disposing a temporary instance detaches it again. Buffer reads, clears and appends
 * share one lock.
 */
using log4net.Filter;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using System;
using System.Linq;
using System.Text;

namespace IXNODEX
{
	/// <summary>
	/// Adaptación del log4NET StringAppender para que se puedan
	/// agregar muchas instancias e implemente IDisposable
	/// http://stackoverflow.com/questions/173793/does-log4net-have-an-in-memory-appender
	/// </summary>
	public class StringAppender : log4net.Appender.AppenderSkeleton, IDisposable
	{
		private object _lock = new object();
		private StringBuilder _buf = new StringBuilder();

		public event LogActionDelegate Log;

		/// <summary>
		/// True si se trata de una instancia temporal de StringAppender.
		/// Las instancias temporales son las que se usan a pedido en tests
		/// para ver untests de log.
		/// Una diferencia importante es que las instancias temporales se deregistran
		/// al liberarse
		/// </summary>
		bool _isTemporary = false;

		/// <summary>
		/// Devuelve una string con todo lo logeado
		/// </summary>
		/// <returns></returns>
		public string GetString()
		{
			lock (_lock)
			{
				return _buf.ToString();
			}
		}

		public void Reset()
		{
			lock (_lock)
			{
				_buf.Length = 0;
			}
		}

		protected override void Append(log4net.Core.LoggingEvent loggingEvent)
		{
			string log = this.RenderLoggingEvent(loggingEvent);
			// Handlers get the rendered text before it is buffered and outside the lock, so a
			// handler that calls GetString does not yet see this event.
			var handler = Log;
			if (handler != null)
				handler((LogPriority) loggingEvent.Level, log);

			lock(_lock)
			{
				_buf.Append(log);
			}
		}
		protected override bool RequiresLayout
		{
			get { return true; }
		}
		public static StringAppender MakeTemporary(bool withNhibernate = false)
		{
			return MakeTemporary(log4net.Core.Level.Info, "%date [%thread] %-5level %logger [%property{NDC}] - %message%newline", withNhibernate);
		}
		public static StringAppender MakeTemporary(log4net.Core.Level threshold, string pattern = "%date [%thread] %-5level %logger [%property{NDC}] - %message%newline", bool withNhibernate = false)
		{
			StringAppender stringAppender = new StringAppender();
			stringAppender._isTemporary = true;
			stringAppender.Threshold = threshold;
			// A null pattern falls back to PatternLayout's default pattern.
			stringAppender.Layout     = pattern != null ? new PatternLayout(pattern) : new PatternLayout();
			// Unless withNhibernate is true, events from loggers under that name are dropped.
			if (!withNhibernate)
			{
				stringAppender.AddFilterDiscard("NHibernate");
			}
			Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
			hierarchy.Root.AddAppender(stringAppender);
			return stringAppender;
		}

		public void AddFilterDiscard(string loggerToMatch)
		{
			// LoggerMatchFilter denies events whose logger name starts with loggerToMatch; other
			// events fall through to any later filter and, with none left, are accepted.
			log4net.Filter.LoggerMatchFilter filterNhibernate = new LoggerMatchFilter();
			filterNhibernate.LoggerToMatch = loggerToMatch;
			filterNhibernate.AcceptOnMatch = false;
			AddFilter(filterNhibernate);
		}

		void DisposeTemporary()
		{
			Hierarchy hierarchy = (Hierarchy)log4net.LogManager.GetRepository();
			hierarchy.Root.RemoveAppender(this);
		}


		#region IDisposable

		~StringAppender()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this); // desactivo las llamadas al finalizador			
		}

		bool _disposed = false;
		/// <summary>
		/// Only an explicit Dispose detaches a temporary instance from the root logger; the
		/// finalizer path just marks it disposed, and _disposed makes repeat calls no-ops.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				if (_isTemporary)
					DisposeTemporary();
			}
			_disposed = true;
		}
		#endregion
	}
}
