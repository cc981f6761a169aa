/*
 * A named, loggable command with an icon, a UI hookup, and start, progress and finish events. It
 * accepts an Abort request that ShouldAbort then reports.
 */
using System;

namespace IXNODEX
{
	public interface ICommand : ILogger
	{
		event CommandStartingDelegate Starting;
		event CommandFinishedDelegate Finished;
		event CommandProgressDelegate Progress;

		string Name { get; }

		System.Drawing.Icon Icon { get; }
		void Run();

		void SetUI(IUserInteraction ui);

		bool ShouldAbort { get; }
		void Abort();
	}
}
