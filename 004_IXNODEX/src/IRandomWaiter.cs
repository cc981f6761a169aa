/*
 * Declares a wait for a time chosen between fromMs and toMs milliseconds.
 */
namespace IXNODEX
{
    public interface IRandomWaiter
    {
        void WaitRandom(int fromMs, int toMs);
    }
}
