/*
 * Reports the outcome of a command. The success flag and message are set only through the static
 * factories, while the jump target, originating step and abort flag can be set afterwards.
 */
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection
{
	public class BCCommandResult : IBCCommandResult
	{
		public bool IsSuccessful { get; private set; }
		public string Message { get; private set; }
		public int? GotoIndex { get; set; }
		public IBCCommandSequenceStep Step { get; set; }

		public bool Abort { get; set; }

		public override string ToString()
		{
			return Message;
		}

		public static IBCCommandResult Failed(IBCCommandSequenceStep step, string msg, bool abort = false)
		{
			// The cast holds because the overload taking only a message always builds a
			// BCCommandResult.
			var result = (BCCommandResult)Failed(msg, abort);
			result.Step = step;
			return result;
		}

		public static IBCCommandResult Failed(string msg, bool abort = false)
		{
			return new BCCommandResult {
				IsSuccessful = false,
				Message = msg,
				Abort = abort
			};
		}

		public static IBCCommandResult Success(string msg = null)
		{
			return new BCCommandResult
			{
				IsSuccessful = true,
				Message = msg
			};
		}

		public string CommandDescription
		{
			get
			{
				// Of the factories, only the Failed overload that takes a step sets Step, so in
				// other cases this is null unless Step is assigned later.
				if (Step != null)
				{
					return Step.ToString();
				}
				return null;
			}
		}
	}

}
