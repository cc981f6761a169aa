/*
 * Represents the result of checking a communication port as a success flag, a message and a flag
 * for configuration faults. Instances come only from the static factories. Error builds its
 * message with string.Format, and the ConfigurationError factories reuse Error and then set the
 * configuration flag. Equality and hashing both cover all three values, so two states can be
 * compared to detect a change.
 */
using IXNODEX.BalanceConnection;
using System;
using System.Collections.Generic;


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
            var s = new PortState(true);
            s.Message = "OK";
            return s;
        }

        public static PortState Error(string format, params object[] param)
        {
            var s = new PortState(false);
            s.Message = string.Format(format, param);
            return s;
        }

        /// <summary>
        /// The formatted text comes first, then a blank line, then the exception's message; for
        /// example, format "Open {0} failed" with "COM3" gives "Open COM3 failed", two newlines,
        /// then the exception text.
        /// </summary>
        public static PortState Error(Exception ex, string format, params object[] param)
        {
            var s = new PortState(false);
            s.Message = string.Format(format, param) + "\n\n" + ex.Message;
            return s;
        }

        public override string ToString()
        {
            return IsOK ? "OK" : "NOK" + Message;
        }


        public static PortState ConfigurationError(string message)
        {
            var s = PortState.Error("{0}", message);
            s.IsConfigurationError = true;
            return s;
        }
        public static PortState ConfigurationError(Exception ex = null)
        {
            var s = ex == null ? PortState.Error("Configuration error") : PortState.Error(ex, "Configuration error");
            s.IsConfigurationError = true;
            return s;
        }

        #region Equality Helpers
        public override bool Equals(Object newState)
        {
            return Equals(newState as PortState);
        }

        /// <summary>
        /// Two states are equal only when the message, success flag and configuration flag all
        /// match; a null argument gives false.
        /// </summary>
        public bool Equals(PortState newState)
        {
            return newState != null
                && Message == newState.Message
                && IsOK == newState.IsOK
                && IsConfigurationError == newState.IsConfigurationError;
        }

        public override int GetHashCode()
        {
            var hashSize = Helper.hashSize;
            var result = IsOK.GetHashCode();

            result = (result * hashSize) ^ EqualityComparer<string>.Default.GetHashCode(Message);
            result = (result * hashSize) ^ IsConfigurationError.GetHashCode();
            return result;
        }
        #endregion

    }
}
