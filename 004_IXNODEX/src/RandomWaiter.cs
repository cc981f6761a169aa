/*
 * Blocks the calling thread for a random delay, from fromMs up to but excluding toMs milliseconds.
 */
using System;

namespace IXNODEX
{
  public class RandomWaiter : IRandomWaiter
  {
    private Random _random;
    public RandomWaiter()
    {
      _random = new Random();
    }

    public void WaitRandom(int fromMs, int toMs)
    {
      var toWait = _random.Next(fromMs, toMs);
      System.Threading.Thread.Sleep(toWait);
    }
  }
}
