/*
 * Combinable operator codes: NotAnd is Not plus And, and NotOr is Not plus Or.
 */
namespace IXNODEX
{
	public enum BooleanOperator
	{
		None = 0,
		And = 1,
		Or = 2,
		Xor = 4,
		Not = 8,
		NotAnd = 9,
		NotOr = 10,
	}
}
