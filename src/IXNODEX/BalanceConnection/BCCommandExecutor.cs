using System;
using System.Linq;
using System.Threading;
using IXNODEX.BalanceConnection.Output;
using log4net;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// Runs command sequences step by step: each step's command is looked up by name, instantiated
	/// with the step's arguments and executed in the given context. A failed step ends the sequence
	/// (one that asks to abort also marks the context aborted); a result with GotoIndex continues at
	/// that step.
	/// </summary>
	public class BCCommandExecutor : IBCCommandExecutor
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(BCCommandExecutor));

		public void ExecuteSequence(IBCCommandContext context, IBCCommandSequence isequence, bool backgroundThread = false, Action<IBCCommandSequence> onFinished = null)
		{
			if (backgroundThread)
			{
				new Thread(() => ExecuteSequence(context, isequence, false, onFinished)) { IsBackground = true }.Start();
				return;
			}

			var steps = isequence.Steps.ToList();
			for (int i = 0; i < steps.Count && !context.Aborted; i++)
			{
				var result = ExecuteStep(context, steps[i]);
				if (!result.IsSuccessful)
				{
					_logger.Warn("Command failed: " + result.CommandDescription + ": " + result.Message);
					context.Aborted |= result.Abort;
					break;
				}
				if (result.GotoIndex.HasValue)
					i = result.GotoIndex.Value - 1;
			}
			onFinished?.Invoke(isequence);
		}

		public IBCCommandResult ExecuteStep(IBCCommandContext context, IBCCommandSequenceStep step)
		{
			var command = BCCommandRepository.GetCommand(step.CommandName);
			if (command == null)
				return BCCommandResult.Failed(step, "Unknown command " + step.CommandName);

			var instance = command.CreateInstance(((BCCommandSequenceStep)step).Arguments);
			if (instance == null)
				return BCCommandResult.Failed(step, "Missing arguments for " + step.CommandName);

			instance.Context = (BCCommandContext)context;
			var result = instance.Execute();
			result.Step = step;
			return result;
		}

		public void ExecuteAdjustmentExternalTODO(IBCCommandContext commandContext)
		{
			_logger.Warn("External adjustment is not available.");
		}
	}
}
