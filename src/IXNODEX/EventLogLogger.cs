/*
 * Writes log messages to the Windows "Application" event log under a given source name and also
 * raises LogMessage for every message. If the source cannot be confirmed at construction, the
 * event log writer stays null and only the event fires. A static instance is created lazily by
 * GetInstance.
 */
using System.Diagnostics;
using log4net;

namespace IXNODEX
{
    public class EventLogLogger : ILogger
    {
        private EventLog _eventLogger;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EventLogLogger));

        private void CreateSourceIfNotExisting(string logName, string sourceName)
        {
            if (!EventLog.SourceExists(sourceName))
                EventLog.CreateEventSource(sourceName, logName);
        }

        public event LogActionDelegate LogMessage;

        /// <summary>
        /// Set by the first GetInstance call; later calls return it whatever source name they pass.
        /// </summary>
        private static EventLogLogger _instance;

        public static EventLogLogger GetInstance(string sourceName)
        {
            if (_instance == null) _instance = new EventLogLogger(sourceName);
            return _instance;
        }

        public EventLogLogger(string sourceName)
        {
            string logName = "Application";

            // A missing source or a failing check leaves _eventLogger null, which Log treats as
            // "do not write". The failure is reported through log4net.
            if (!SourceExistsSafe(sourceName))
            {
                _logger.Error("EventLog source " + sourceName + " does not exist, will not log to event log.");
                return;
            }

            _eventLogger = new EventLog();

            _eventLogger.Log = logName;
            _eventLogger.Source = sourceName;

        }

        /// <summary>
        /// SourceExists can throw, for example when the process lacks rights to read the event log;
        /// any exception counts as "not existing".
        /// </summary>
        private static bool SourceExistsSafe(string sourceName)
        {
            try
            {
                return EventLog.SourceExists(sourceName);
            }
            catch
            {
                return false;
            }

        }

        public void Log(string msg)
        {
            Log(LogPriority.Debug, msg);
        }

        /// <summary>
        /// Subscribers receive every message, even when writing to the event log is disabled.
        /// </summary>
        public void Log(LogPriority prio, string msg)
        {
            if (LogMessage != null)
                LogMessage(prio, msg);

            // Warn and Error map to matching entry types; Debug and every other priority become
            // Information.
            EventLogEntryType entryType = EventLogEntryType.Information;

            if (prio == LogPriority.Warn)
                entryType = EventLogEntryType.Warning;
            if (prio == LogPriority.Error)
                entryType = EventLogEntryType.Error;

            if (_eventLogger == null) return; // not logging

            // Write failures are swallowed, so logging never throws to the caller.
            try
            {
                _eventLogger.WriteEntry(msg, entryType);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
