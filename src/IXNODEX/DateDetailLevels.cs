/*
 * Detail level of a date: whole day, or down to minutes.
 */
namespace IXNODEX
{
	public enum DateDetailLevels
	{
		Day = 0,
		Minute = 1
	}
}
