/*
 * Exposes one read-only integer, Ordering, and holds no sorting logic of its own.
 */
namespace IXNODEX
{
	/// <summary>
	/// An order-haver is something whose ordering is defined by an
	/// arbitrary number.
	/// To make sure the order of the items are the same as
	/// the ordering in the database, the extension methods for this should be used.
	/// Using one of them sorts the list descending by ordering.
	/// </summary>
	public interface IOrderingHaver
	{
		int Ordering { get; }
	}
}
