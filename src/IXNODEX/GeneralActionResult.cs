/*
 * Factory methods for GeneralActionResult: a failed result carrying errors, a successful result
 * with warnings, or a successful result with optional info messages.
 */
namespace IXNODEX
{
	public static class GeneralActionResult
	{
		/// <summary>
		/// The separate first parameter requires at least one error, so ForError&lt;T&gt;("a", "b")
		/// lists a then b, with Success false and ResultingObject unset.
		/// </summary>
		public static GeneralActionResult<ResultObjectType> ForError<ResultObjectType>(string error1, params string[] errors)
			where ResultObjectType : class
		{
			var actionResult = new GeneralActionResult<ResultObjectType>(success: false);

			actionResult.Errors.Add(error1);
			actionResult.Errors.AddRange(errors);

			return actionResult;
		}

		public static GeneralActionResult<ResultObjectType> ForWarning<ResultObjectType>(ResultObjectType resultingObject, string warning1, params string[] warnings)
			where ResultObjectType : class
		{
			var actionResult = new GeneralActionResult<ResultObjectType>(success: true);

			actionResult.ResultingObject = resultingObject;

			actionResult.Warnings.Add(warning1);
			actionResult.Warnings.AddRange(warnings);

			return actionResult;
		}

		/// <summary>
		/// Unlike the other two factories, infos may be empty, so ForSuccess(obj) yields a result
		/// with no messages.
		/// </summary>
		public static GeneralActionResult<ResultObjectType> ForSuccess<ResultObjectType>(ResultObjectType resultingObject, params string[] infos)
			where ResultObjectType : class
		{
			var actionResult = new GeneralActionResult<ResultObjectType>(success: true);

			actionResult.ResultingObject = resultingObject;

			actionResult.Infos.AddRange(infos);

			return actionResult;
		}
	}
}
