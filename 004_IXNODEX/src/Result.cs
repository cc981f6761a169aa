/*
 * Represents an operation outcome as a success flag, a Type label and four message lists. The
 * private constructor creates all lists empty. Each static factory fixes the flag, the label and
 * which list receives the messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
  /// <summary>
  /// An object that represents the outcome of an operation, usually returned from a service layer method call.
  /// </summary>
  public class Result
  {
    private Result(bool success)
    {
      IsSuccess = success;      
      Infos = new List<string>();
      DebugInfos = new List<string>();
      Warnings = new List<string>();
      Errors = new List<string>();
    }

    public bool IsSuccess { get; set; }
    public string Type{ get; set; }
    public IList<string> Infos { get; set; }
    public IList<string> DebugInfos { get; set; }
    public IList<string> Warnings { get; set; }
    public IList<string> Errors { get; set; }

    /// <summary>
    /// Messages go to DebugInfos, not Infos.
    /// </summary>
    public static Result Success(params string[] messages)
    {
      var r = new Result(true);
      r.Type = "Success";
      foreach (string a in messages)
        r.DebugInfos.Add(a);
      return r;
    }
    public static Result Warning(params string[] messages)
    {
      // A warning still counts as success; only Type tells it apart.
      var r = new Result(true);
      r.Type = "Warning";
      foreach (string a in messages)
        r.Warnings.Add(a);
      return r;
    }
    public static Result DebugError(params string[] messages)
    {
      // Reports failure, with the messages kept in DebugInfos while Errors stays empty.
      var r = new Result(false);
      r.Type = "Error";
      foreach (string a in messages)
        r.DebugInfos.Add(a);
      return r;
    }
    public static Result Error(params string[] messages)
    {
      var r = new Result(false);
      r.Type = "Error";
      foreach (string a in messages)
        r.Errors.Add(a);
      return r;
    }

    public static Result ErrorFormat(string format, params object[] param)
    {
      return Error(string.Format(format, param));
    }
    public static Result ErrorFormat(Exception ex, string format, params object[] param)
    {
      // The exception's message and stack trace become the second and third entries of Errors.
      return Error(string.Format(format, param), ex.Message, ex.StackTrace);
    }

    public static Result Waiting(string msg = null)
    {
      // Waiting is reported as not successful, so callers must read Type to tell waiting from an
      // error.
      var r = new Result(false);
      r.Type = "Waiting";
      if (!msg.IsNullOrWhitespace()) r.Infos.Add(msg);
      return r;
    }
  }
}
