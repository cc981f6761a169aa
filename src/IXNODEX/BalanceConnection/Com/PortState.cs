/*
 * Represents a port operation's outcome as a success flag plus a message, created only through the
 * static factories because the constructor is private. Error factories build the message with
 * string.Format and can append an exception's message. The configuration-error factories reuse
 * them and set a separate flag.
 */
using System;

namespace IXNODEX.BalanceConnection.Com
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
            var ok = new PortState(true);
            ok.Message = "OK";
            return ok;
        }

        public static PortState OK(string format, params object[] param)
        {
            var ok = new PortState(true);
            ok.Message = string.Format(format, param);
            return ok;
        }

        public static PortState Error(string format, params object[] param)
        {
            var err = new PortState(false);
            err.Message = string.Format(format, param);
            return err;
        }

        public static PortState Error(Exception ex, string format, params object[] param)
        {
            var err = new PortState(false);
            // The exception text follows a blank line; Error(ex, "Open {0}", "COM3") gives "Open
            // COM3\n\n" plus ex.Message.
            err.Message = string.Format(format, param) + "\n\n" + ex.Message;
            return err;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            var tmp = obj as PortState;
            if (Equals(tmp, null)) return false;
            // IsConfigurationError is not compared, so a configuration error equals a plain error
            // with the same text.
            return tmp.IsOK == IsOK && tmp.Message == Message;
        }

        public override int GetHashCode()
        {
            var hashCode = IsOK.GetHashCode();
            hashCode = (hashCode * 397) ^ (Message != null ? Message.GetHashCode() : 0);
            return hashCode;
        }

        public override string ToString()
        {
            // Success prints only OK; failure prints NOK joined directly to the message.
            return IsOK ? "OK" : "NOK" + Message;
        }

		public static PortState ConfigurationError(string message)
		{
			// Passing the message as an argument keeps braces in it from being read as format
			// items.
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
