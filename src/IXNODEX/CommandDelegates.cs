/*
 * Callback shapes for a command that starts, reports percent progress and finishes with a status
 * and a message.
 */
namespace IXNODEX
{
	public delegate void CommandStartingDelegate();
	public delegate void CommandProgressDelegate(int percent);
	public delegate void CommandFinishedDelegate(CommandStatus status, string message);
	public enum CommandStatus
	{
		Success,
		Failed
	}
}
