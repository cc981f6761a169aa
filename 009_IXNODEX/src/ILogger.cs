/*
 * Log priorities rising from Debug 0 to Error 3, and a logger exposing the LogMessage event and
 * two Log overloads.
 */
namespace IXNODEX
{
	public enum LogPriority
	{
		Debug = 0, Information = 1, Warning = 2, Error = 3
	}
	public interface ILogger
	{
		event LogActionDelegate LogMessage;

		void Log(string msg);
		void Log(LogPriority prio, string msg);
	}
}
