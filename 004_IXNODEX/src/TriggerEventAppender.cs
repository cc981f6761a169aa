/*
 * log4net appender that hands each batch of logging events to subscribers of LogEvent instead of
 * writing them anywhere. Single events are wrapped into a one-element batch, so subscribers always
 * receive a collection. RenderEvent lets a subscriber format an event with the appender's
 * configured layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Core;



namespace IXNODEX
{
    /// <summary>
    /// If teh appender will be added at runtime (configFile="XYZIgnored") only without config file, 
    /// the following entry must be added to the config file:
    /// <appender name="TriggerEvents" type="IXNODEX.TriggerEventAppender">
    /// <layout type="log4net.Layout.PatternLayout">
    /// <Header value="Log from PICVS NG GUI %newline" />
    /// <Footer value="Log end" />
    /// <conversionPattern value="%d; %m%n" />
    /// </layout>
    /// </appender>
    /// <appender-ref ref="TriggerEvents" />
    /// 
    /// This is typically done in the log4net-override.config
    /// </summary>
    public class TriggerEventAppender : AppenderSkeleton
    {
        public event EventHandler<LogEventArgs> LogEvent;

        private readonly object _eventLock = new object();

        protected override void Append(LoggingEvent loggingEvent)
        {
            if (loggingEvent == null) throw new ArgumentNullException("loggingEvent");
            // Routing through the batch overload keeps a single code path; here the batch has
            // length one.
            Append(new[] { loggingEvent });
        }

        protected override void Append(LoggingEvent[] loggingEvents)
        {
            if (loggingEvents == null) throw new ArgumentNullException("loggingEvents");

            EventHandler<LogEventArgs> logEvent;
            // The handler delegate is copied under the lock and called outside it, so the null
            // test and the call use the same snapshot and slow handlers do not hold the lock.
            lock (_eventLock)
            {
                logEvent = LogEvent;
            }


            // With no subscribers, the events are dropped.
            if (logEvent == null) return;

            // Handlers run synchronously on the thread that logged.
            logEvent(this, new LogEventArgs(loggingEvents));
        }

        public string RenderEvent(LoggingEvent evnt)
        {
            string msg;
            // Without a layout, only the rendered message is returned, with no pattern such as the
            // date applied.
            if (Layout != null)
            {
                using (var sw = new StringWriter())
                {
                    Layout.Format(sw, evnt);
                    msg = sw.ToString();
                }
            }
            else
                msg = evnt.RenderedMessage;
            return msg;
        }

        public class LogEventArgs : EventArgs
        {
            public LogEventArgs(IEnumerable<LoggingEvent> loggingEvents)
            {
                if (loggingEvents == null) throw new ArgumentNullException("loggingEvents");
                // Stored as given; from the appender this is the array that log4net passed in.
                LoggingEvents = loggingEvents;
            }

            public IEnumerable<LoggingEvent> LoggingEvents { get; private set; }
        }


    }
}
