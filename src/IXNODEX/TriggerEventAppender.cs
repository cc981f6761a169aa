/*
 * A log4net appender that passes logged events to LogEvent subscribers instead of writing them
 * out. Single events are wrapped in a one-element array so both Append overloads raise the event
 * the same way, and RenderEvent lets handlers turn an event into text with the configured layout.
 */
using log4net.Appender;
using log4net.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace IXNODEX
{
    public class TriggerEventAppender : AppenderSkeleton
    {
        private readonly object _eventLock = new object();

        public event EventHandler<LogEventArgs> LogEvent;

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (loggingEvent == null)
                throw new ArgumentNullException("loggingEvent");

            this.Append(new LoggingEvent[] { loggingEvent });
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            if (loggingEvents == null)
                throw new ArgumentNullException("loggingEvents");

            EventHandler<LogEventArgs> logEvent;

            // Copying the delegate to a local makes the null check and the call see the same
            // handler list even if subscriptions change in between.
            lock (_eventLock)
            {
                logEvent = this.LogEvent;
            }

            // With no subscribers the events are dropped.
            if (logEvent == null)
                return;

            // Handlers run synchronously on the thread that logged, inside the appender call.
            logEvent.Invoke(this, new LogEventArgs(loggingEvents));
        }

        public string RenderEvent(LoggingEvent evnt)
        {
            string renderedMessage;

            // Without a layout only the message text is returned, with no level, time or logger
            // name.
            if (this.Layout != null)
            {
                using (var writer = new StringWriter())
                {
                    this.Layout.Format(writer, evnt);
                    renderedMessage = writer.ToString();
                }
            }
            else
            {
                renderedMessage = evnt.RenderedMessage;
            }

            return renderedMessage;
        }

        public class LogEventArgs : EventArgs
        {
            public LogEventArgs(IEnumerable<LoggingEvent> loggingEvents)
            {
                if (loggingEvents == null)
                    throw new ArgumentNullException("loggingEvents");

                this.LoggingEvents = loggingEvents;
            }

            public IEnumerable<LoggingEvent> LoggingEvents { get; private set; }
        }
    }
}
