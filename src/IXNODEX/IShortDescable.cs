/*
 * Anything that offers a read-only short description text.
 */
namespace IXNODEX
{
	public interface IShortDescable
	{
		string ShortDescription { get; }
	}
}
