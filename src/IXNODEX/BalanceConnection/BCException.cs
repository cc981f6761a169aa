using System;
using System.Runtime.Serialization;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Exceptions. Nicht mehr benutzen, bitte für jeden Fall eine neue
    /// Exceptionklasse anlegen.
    /// </summary>
    public class BCException : Exception
    {
        public BCException() { }
        public BCException(string message):base(message) { }
        public BCException(string message, Exception innerException)
            : base(message, innerException) { }
        protected BCException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
