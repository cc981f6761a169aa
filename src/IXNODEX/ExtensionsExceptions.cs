/*
 * Turns an exception and its inner-exception chain into one string: either a labelled report that
 * adds stack traces when CoreConfiguration.MayShowCodeDetails is set, or a bare list of messages.
 */
using System;
using System.Text;

namespace IXNODEX
{
	public static class ExtensionsExceptions
	{
		public static string Flatten(this Exception exception)
		{
			if (exception == null)
				return "--- no exception ---";

			else
			{
				Exception iex = exception.InnerException;
				StringBuilder result = new StringBuilder(exception.Message);

				while (iex != null)
				{
					result.AppendFormat("\r\n\r\nInner: {0}", iex.Message);

					// Each inner trace follows its own message, while the outermost exception's
					// trace is appended once, after the whole chain.
					if (CoreConfiguration.MayShowCodeDetails)
					{
						result.Append("\r\n\r\n----Inner Stacktrace----\r\n");
						result.Append(iex.StackTrace);
					}

					iex = iex.InnerException;
				}

				if (CoreConfiguration.MayShowCodeDetails)
				{
					result.Append("\r\n\r\n----Stacktrace----\r\n");
					result.Append(exception.StackTrace);
				}

				return result.ToString();
			}
		}
		public static String FlatMessage(this Exception ex)
		{
			if (ex == null)
				return null;

			String message = null;
			// The message starts as null, which concatenates as empty, so a two-level chain gives
			// "outer\ninner\n".
			do
			{
				message = message + ex.Message + "\n";
				ex = ex.InnerException;
			} while (ex != null);

			return message;
		}


	}
}
