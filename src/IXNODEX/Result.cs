/*
 * Carries the outcome of an operation as a success flag, a type label and separate message lists
 * for infos, debug infos, warnings and errors. Each factory method creates one kind of result and
 * decides which list its messages go into. Success stores its messages as debug infos, while
 * SuccessInfo stores them as infos. Warning still counts as a success, but Waiting does not.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class Result
    {
        public bool IsSuccess { get; set; }
        public string Type { get; set; }

        public IList<string> Infos { get; set; }
        public IList<string> DebugInfos { get; set; }
        public IList<string> Warnings { get; set; }
        public IList<string> Errors { get; set; }

        /// <summary>
        /// Private so that every instance comes from a factory and starts with four empty lists
        /// rather than null ones.
        /// </summary>
        private Result(bool success)
        {
            IsSuccess = success;

            Infos = new List<string>();
            DebugInfos = new List<string>();
            Warnings = new List<string>();
            Errors = new List<string>();
        }

        public static Result SuccessInfo(params string[] messages)
        {
            Result result = new Result(true);
            result.Type = "Success";

            foreach (string m in messages)
                result.Infos.Add(m);

            return result;
        }

        public static Result Success(params string[] messages)
        {
            Result result = new Result(true);
            result.Type = "Success";

            foreach (string m in messages)
                result.DebugInfos.Add(m);

            return result;
        }

        public static Result Warning(params string[] messages)
        {
            Result result = new Result(true);
            result.Type = "Warning";

            foreach (string m in messages)
                result.Warnings.Add(m);

            return result;
        }

        /// <summary>
        /// Fails like Error but stores its messages only as debug infos, so Errors stays empty.
        /// </summary>
        public static Result DebugError(params string[] messages)
        {
            Result result = new Result(false);
            result.Type = "Error";

            foreach (string m in messages)
                result.DebugInfos.Add(m);

            return result;
        }

        public static Result Error(params string[] messages)
        {
            Result result = new Result(false);
            result.Type = "Error";

            foreach (string m in messages)
                result.Errors.Add(m);

            return result;
        }

        public static Result WarningFormat(string format, params object[] param)
        {
            return Warning(string.Format(format, param));
        }

        public static Result ErrorFormat(string format, params object[] param)
        {
            return Error(string.Format(format, param));
        }

        public static Result ErrorFormat(Exception ex, string format, params object[] param)
        {
            // The exception's message and stack trace follow the formatted text as two further
            // error entries.
            return Error(string.Format(format, param), ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// IsSuccess is false here although nothing went wrong, so only Type tells this result
        /// apart from a failure. A null or whitespace message adds no info.
        /// </summary>
        public static Result Waiting(string msg = null)
        {
            Result result = new Result(false);
            result.Type = "Waiting";

            if (!msg.IsNullOrWhitespace())
                result.Infos.Add(msg);

            return result;
        }
    }
}
