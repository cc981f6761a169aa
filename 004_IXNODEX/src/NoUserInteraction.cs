/*
 * Stands in for user interaction where no one can answer. Every question returns the default the
 * caller supplied, errors are discarded, and AllowUserInteraction reports false.
 */
using System;

namespace IXNODEX
{
  public class NoUserInteraction : IUserInteraction
  {
    private static NoUserInteraction _instance;

    /// <summary>
    /// Created lazily on first access; the private constructor makes this property the only way to
    /// get an instance.
    /// </summary>
    public static NoUserInteraction Instance 
    { get
      {
        if (_instance == null)
          _instance = new NoUserInteraction();
        return _instance;
      }
    }

    private NoUserInteraction()
    {
    }
    public bool AllowUserInteraction => false;

    #region IUserInteraction Members

    public string AskForInput(string question, string def, string regExPattern)
    {
      return def;
    }

    public string AskForInput(string question, string def, Func<string, bool> predicate = null)
    {
      return def;
    }

    public bool AskYesNo(string question, bool def)
    {
      return def;
    }
    public bool AskErrorContinue(string question, bool def)
    {
      return def;
    }

      public void ShowError(string msg)
      {
          //ignore
      }

      public void ShowError(string msg, Exception ex)
      {
          //ignore
      }

      #endregion IUserInteraction Members
  }
}
