/*
 * A logger that takes messages, with or without a priority, and exposes a LogMessage event.
 */
namespace IXNODEX
{
    public interface ILogger
    {
        event LogActionDelegate LogMessage;

        void Log(string msg);
        void Log(LogPriority prio, string msg);
    }
}
