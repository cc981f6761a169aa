/*
 * Represents the outcome of a port operation as a success flag plus a message, created only
 * through the static factories because the constructor is private. The Error factories build the
 * message with string.Format, and the ConfigurationError factories call Error and then set a flag
 * that Equals and GetHashCode ignore.
 */
using System;

namespace IXNODEX.Com
{
	public class PortState
	{
		public bool IsOK { get; protected set; }

		public string Message { get; protected set; }

		public bool IsConfigurationError { get; private set; }
		
		private PortState(bool ok)
		{
			IsOK = ok;
		}

		public static PortState OK()
		{
			var result = new PortState(true);
			result.Message = "OK";
			return result;
		}

		public static PortState OK(string format, params object[] param)
		{
			var result = new PortState(true);
			result.Message = string.Format(format, param);
			return result;
		}

		public static PortState Error(string format, params object[] param)
		{
			var result = new PortState(false);
			result.Message = string.Format(format, param);
			return result;
		}

		public static PortState Error(Exception ex, string format, params object[] param)
		{
			var result = new PortState(false);
			// The exception text follows a blank line; for example, Error(ex, "Open {0}", "COM1")
			// gives "Open COM1", two newlines, then ex.Message.
			result.Message = string.Format(format, param) + "\n\n" + ex.Message;
			return result;
		}
		
		public override bool Equals(object obj)
		{
			if(ReferenceEquals(this, obj)) return true;
			var other = obj as PortState;
			if(other == null) return false;

			return other.IsOK == this.IsOK && other.Message == this.Message;
		}

		public override int GetHashCode()
		{
			var hashCode = IsOK.GetHashCode();
			// Combines the two fields that Equals compares, so equal states hash alike.
			hashCode = (hashCode * 397) ^ (Message != null ? Message.GetHashCode() : 0);
			return hashCode;
		}

		public override string ToString()
		{
			// The conditional binds looser than +, so an OK state prints "OK" whatever its
			// message, and a failure prints "NOK" joined directly to the message.
			return IsOK ? "OK" : "NOK" + this.Message;
		}

		public static PortState ConfigurationError(string message)
		{
			// The message is passed as a format argument, so braces inside it are not parsed as
			// format items.
			var result = Error("{0}", message);
			result.IsConfigurationError = true;
			return result;
		}

		public static PortState ConfigurationError(Exception ex = null)
		{
			var result = ex == null ? Error("Configuration error") : Error(ex, "Configuration error");
			result.IsConfigurationError = true;
			return result;
		}
	}
}
