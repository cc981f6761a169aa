/*
 * Each state exposes only a read-only name and a description.
 */
namespace HLV
{
	/// <summary>
	/// Used the the flyweight-pattern to define states.
	/// </summary>
	public interface IState
	{
		string Name { get; }
		string Description { get; }
	}
}
