/*
 * Exception hierarchy rooted at IXNODEXException, which derives directly from Exception. Each
 * subclass repeats the same constructor set and forwards every argument unchanged to its base: no
 * arguments, a message, a message plus an inner exception, and the protected SerializationInfo
 * constructor used when an exception is deserialized. IXNODEXNotFoundException sits under
 * IXNODEXDataException. IXNODEXArgumentOutOfRangeException and Display4IXNODEXException sit
 * under IXNODEXArgumentException, so a catch on a parent type also receives them. Only
 * IXNODEXBugException adds anything: a constructor that builds its message from an inner
 * exception.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;


/// <summary>
/// All exceptions that can be used in the IXNODEX framework
/// </summary>
namespace IXNODEX
{
    public class SerializationOpaqueAttribute : Attribute { }

    /// <summary>
    /// Overall IXNODEXException that can be inherited in all IXNODEX framework projects.
    /// </summary>
    public class IXNODEXException : Exception
    {
        /// <summary>
        /// Leaves Message to the default text that Exception produces.
        /// </summary>
        public IXNODEXException()
        {
        }

        public IXNODEXException(string message)
            : base(message)
        {
        }

        public IXNODEXException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets binary or remoting serialization rebuild the exception. Each subclass chains its
        /// own protected constructor to this one, so a subclass without it cannot round-trip as its
        /// own type.
        /// </summary>
        protected IXNODEXException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// This exception is thrown if the user could take a decision in a dialog
    /// </summary>
    public class IXNODEXUserDecisionException : IXNODEXException
    {
        /// <summary>
        /// Like every class here, a catch on IXNODEXException also receives this type.
        /// </summary>
        public IXNODEXUserDecisionException()
        {
        }

        public IXNODEXUserDecisionException(string message)
            : base(message)
        {
        }

        public IXNODEXUserDecisionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXUserDecisionException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// This exception is thrown if an invalid argument e.g. null was passed as parameter to a function.
    /// </summary>
    public class IXNODEXArgumentException : IXNODEXException
    {
        /// <summary>
        /// Parent of IXNODEXArgumentOutOfRangeException and Display4IXNODEXException, so catching
        /// this type receives both.
        /// </summary>
        public IXNODEXArgumentException()
        {
        }

        public IXNODEXArgumentException(string message)
            : base(message)
        {
        }

        public IXNODEXArgumentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXArgumentException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }


    /// <summary>
    /// Derives straight from IXNODEXException, not from the framework NotImplementedException, so
    /// a catch for that framework type does not receive it.
    /// </summary>
    public class IXNODEXNotImplementedException : IXNODEXException
    {
        public IXNODEXNotImplementedException()
        {
        }

        public IXNODEXNotImplementedException(string message)
            : base(message)
        {
        }

        public IXNODEXNotImplementedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXNotImplementedException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Same constructor set as its siblings, each passing its arguments straight to
    /// IXNODEXException.
    /// </summary>
    public class KERNTODOException : IXNODEXException
    {
        public KERNTODOException()
        {
        }

        public KERNTODOException(string message)
            : base(message)
        {
        }

        public KERNTODOException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected KERNTODOException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Not derived from the framework TimeoutException, so code catching only that type will not
    /// see it.
    /// </summary>
    public class IXNODEXTimeoutException : IXNODEXException
    {
        public IXNODEXTimeoutException()
        {
        }

        public IXNODEXTimeoutException(string message)
            : base(message)
        {
        }

        public IXNODEXTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXTimeoutException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Another direct child of IXNODEXException with no members beyond the forwarding
    /// constructors.
    /// </summary>
    public class IXNODEXLogicException : IXNODEXException
    {
        public IXNODEXLogicException()
        {
        }

        public IXNODEXLogicException(string message)
            : base(message)
        {
        }

        public IXNODEXLogicException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXLogicException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    public class IXNODEXRobotException : IXNODEXException
    {
        public IXNODEXRobotException()
        {
        }

        public IXNODEXRobotException(string message)
            : base(message)
        {
        }

        public IXNODEXRobotException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXRobotException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Base of IXNODEXNotFoundException; a catch for this type also receives not-found errors.
    /// </summary>
    public class IXNODEXDataException : IXNODEXException
    {
        public IXNODEXDataException()
        {
        }

        public IXNODEXDataException(string message)
            : base(message)
        {
        }

        public IXNODEXDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXDataException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    public class IXNODEXBugException : IXNODEXException
    {
        public IXNODEXBugException()
        {
        }

        public IXNODEXBugException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Uses the inner exception's Flatten text as the message, so the message repeats the whole
        /// inner chain and, when code details may be shown, the stack traces too. A null argument
        /// reaches Flatten as a null receiver and gives "--- no exception ---" instead of throwing.
        /// </summary>
        public IXNODEXBugException(Exception innerException)
            : base(innerException.Flatten(), innerException)
        {
        }

        public IXNODEXBugException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXBugException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Separate from IXNODEXDataException, so a catch for the data exception does not receive this
    /// one.
    /// </summary>
    public class IXNODEXInconsistentDataException : IXNODEXException
    {
        public IXNODEXInconsistentDataException()
        {
        }

        public IXNODEXInconsistentDataException(string message)
            : base(message)
        {
        }

        public IXNODEXInconsistentDataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXInconsistentDataException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Catches for IXNODEXDataException or IXNODEXException also receive this type.
    /// </summary>
    public class IXNODEXNotFoundException : IXNODEXDataException
    {
        public IXNODEXNotFoundException()
        {
        }

        public IXNODEXNotFoundException(string message)
            : base(message)
        {
        }

        public IXNODEXNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXNotFoundException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Derives from IXNODEXArgumentException, not from the framework ArgumentOutOfRangeException,
    /// and carries only a message, with no parameter name and no actual value.
    /// </summary>
    public class IXNODEXArgumentOutOfRangeException : IXNODEXArgumentException
    {
        public IXNODEXArgumentOutOfRangeException()
        {
        }

        public IXNODEXArgumentOutOfRangeException(string message)
            : base(message)
        {
        }

        public IXNODEXArgumentOutOfRangeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXArgumentOutOfRangeException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// A direct child of IXNODEXException with the standard four constructors.
    /// </summary>
    public class IXNODEXWebserviceException : IXNODEXException
    {
        public IXNODEXWebserviceException()
        {
        }

        public IXNODEXWebserviceException(string message)
            : base(message)
        {
        }

        public IXNODEXWebserviceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected IXNODEXWebserviceException(SerializationInfo info, StreamingContext context) : base (info, context)
        {}
    }

    /// <summary>
    /// Has only the message constructor and no protected serialization constructor of its own, so
    /// unlike its siblings it cannot be created without text.
    /// </summary>
    public class Display4IXNODEXException : IXNODEXArgumentException
    {
        public Display4IXNODEXException(string msg) : base(msg)
        {}
    }
}
