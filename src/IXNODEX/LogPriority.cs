/*
 * Wraps a fixed set of log priorities as comparable objects and converts them to and from log4net
 * Level values. Only the six static instances exist because the constructor is protected. All
 * comparison and equality operators compare the underlying enum, so None ranks lowest and Error
 * highest.
 */
using log4net.Core;

namespace IXNODEX
{
  public class LogPriority
  {
    public static readonly LogPriority None = new LogPriority(LogPriorities.None);
    public static readonly LogPriority LowDebug = new LogPriority(LogPriorities.LowDebug);
    public static readonly LogPriority Debug = new LogPriority(LogPriorities.Debug);
    public static readonly LogPriority Info = new LogPriority(LogPriorities.Info);
    public static readonly LogPriority Warn = new LogPriority(LogPriorities.Warn);
    public static readonly LogPriority Error = new LogPriority(LogPriorities.Error);

    /// <summary>
    /// Declaration order defines the ranking used by the comparison operators, so reordering
    /// members changes which priority counts as higher.
    /// </summary>
    protected enum LogPriorities
    {
      None,
      LowDebug,
      Debug,
      Info,
      Warn,
      Error
    }

    protected LogPriorities _priority;

    protected LogPriority(LogPriorities prio)
    {
      this._priority = prio;
    }

    public override string ToString()
    {
      switch (this._priority)
      {
        case LogPriorities.None:
          return "None";
        case LogPriorities.LowDebug:
          return "LowDebug";
        case LogPriorities.Debug:
          return "Debug";
        case LogPriorities.Info:
          return "Info";
        case LogPriorities.Warn:
          return "Warn";
        case LogPriorities.Error:
          return "Error";
        default:
          return "Unknown";
      }
    }
    /// <summary>
    /// Any log4net level not listed here, such as Fatal, throws.
    /// </summary>
    public static implicit operator LogPriority(Level level)
    {
      if (level == Level.Off)
        return None;
      else if (level == Level.Debug)
        return Debug;
      else if (level == Level.Info)
        return Info;
      else if (level == Level.Warn)
        return Warn;
      else if (level == Level.Error)
        return Error;
      else
        throw new IXNODEXNotImplementedException();
    }
    /// <summary>
    /// LowDebug and Debug both become Level.Debug, so log4net cannot tell them apart.
    /// </summary>
    public static implicit operator Level(LogPriority prio)
    {
      switch (prio._priority)
      {
        case LogPriorities.None:
          return Level.Off;
        case LogPriorities.LowDebug:
          return Level.Debug;
        case LogPriorities.Debug:
          return Level.Debug;
        case LogPriorities.Info:
          return Level.Info;
        case LogPriorities.Warn:
          return Level.Warn;
        case LogPriorities.Error:
          return Level.Error;
        default:
          throw new IXNODEXNotImplementedException();
      }
    }

    /// <summary>
    /// These operators dereference both operands, so comparing against a null reference throws
    /// instead of returning false.
    /// </summary>
    public static bool operator<(LogPriority a, LogPriority b)
    {
      return a._priority < b._priority;
    }
    public static bool operator<=(LogPriority a, LogPriority b)
    {
      return a._priority <= b._priority;
    }
    public static bool operator >(LogPriority a, LogPriority b)
    {
      return a._priority > b._priority;
    }
    public static bool operator >=(LogPriority a, LogPriority b)
    {
      return a._priority >= b._priority;
    }
    public static bool operator ==(LogPriority a, LogPriority b)
    {
      return a._priority == b._priority;
    }
    public static bool operator !=(LogPriority a, LogPriority b)
    {
      return a._priority != b._priority;
    }

    public override int GetHashCode()
    {
      return _priority.GetHashCode();
    }
    /// <summary>
    /// Null and objects that are not LogPriority give false; otherwise equality is by priority,
    /// which matches GetHashCode.
    /// </summary>
    public override bool Equals(object ob)
    {
      var prio = ob as LogPriority;
      if (ReferenceEquals(prio, null))
        return false;
      return this == prio;
    }
  }
}
