/*
 * Signature of a log message with its priority, and the type of the ILogger.LogMessage event.
 */
namespace IXNODEX
{
    public delegate void LogActionDelegate(
        LogPriority priority, 
        string msg
    );
}
