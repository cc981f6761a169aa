/*
 * Turns an exception and its inner chain into one string for display or logging. Flatten adds
 * stack traces only when CoreConfiguration.MayShowCodeDetails is true, while FlatMessage joins the
 * messages alone.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;


namespace IXNODEX
{
    public static class ExtensionsExceptions
    {
        /// <summary>
        /// Print exception with all messages and inner exceptions
        /// </summary>
        public static string Flatten(this Exception exception)
        {
            if (exception == null) return "--- no exception ---";
            var inner = exception.InnerException;

            StringBuilder sb = new StringBuilder(exception.Message);

            // Example without code details: outer "A" with inner "B" gives "A", a blank line, then
            // "Inner: B".
            for (; inner != null; inner = inner.InnerException)
            {
                sb.AppendFormat("\r\n\r\nInner: {0}", inner.Message);
                if (CoreConfiguration.MayShowCodeDetails)
                {
                    sb.Append("\r\n\r\n----Inner Stacktrace----\r\n");
                    sb.Append(inner.StackTrace);
                }
            }

            // The outer stack trace comes last, after all the inner messages.
            if (CoreConfiguration.MayShowCodeDetails)
            {
                sb.Append("\r\n\r\n----Stacktrace----\r\n");
                sb.Append(exception.StackTrace);
            }

            return sb.ToString();
        }

        public static string FlatMessage(this Exception ex)
        {
            if (ex == null) return null;
            string message = null;
            do
            {
                // Each message ends with a newline, so "A" with inner "B" gives "A\nB\n". A null
                // exception returns null.
                message += ex.Message + '\n';
                ex = ex.InnerException;
            }
            while (ex != null);
            return message;
        }

    }
}
