/*
 * Waits a random time between two millisecond bounds.
 */
namespace IXNODEX
{
	public interface IRandomWaiter
	{
		void WaitRandom(int fromMs, int toMs);
	}
}
