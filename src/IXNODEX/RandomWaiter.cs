/*
 * Blocks the calling thread for a random number of milliseconds within a given range.
 */
using System.Threading;

namespace IXNODEX
{
    public class RandomWaiter : IRandomWaiter
    {
        private System.Random _random;

        public RandomWaiter()
        {
            _random = new System.Random();
        }

        public void WaitRandom(int fromMs, int toMs)
        {
            // Random.Next excludes the upper bound, so the wait runs from fromMs to toMs minus
            // one; fromMs greater than toMs throws.
            int waitTime = _random.Next(fromMs, toMs);
            System.Threading.Thread.Sleep(waitTime);
        }
    }
}
