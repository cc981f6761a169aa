/*
 * Enumerations for a conformity verdict, the assessment mode and the decision rule; in each, the
 * zero value marks an unknown, undefined or error state.
 */
namespace IXNODEX
{
	public enum ConformityAssessment
	{
		Unknown = 0,
		Passed = 1,
		Failed = 2,
		ConditionalPass = 3,
		ConditionalFail = 4,
	}

	public enum ConformityAssessmentModes
	{
		Undefined = 0,
		KompletteichungTODO = 1,
		SchnellTODO = 2,
		Visual = 3,
	}

	public enum ConformityDecisionRules
	{
		Error = 0,
		Unknown = 1,
		None = 2,
		Binary0MU = 3,
		Binary1MU = 4,
		NonBinary1MU = 5,
	}
}
