/*
 * Defines the library's exception family: every type derives from IXNODEXException, itself an
 * Exception, so one catch of the base class handles any of them while callers can still catch a
 * specific kind. Each type offers the same constructors, which only forward to the base: none, a
 * message, a message with an inner exception, and the protected serialization form. Two types sit
 * one level deeper, IXNODEXNotFoundException under IXNODEXDataException and
 * IXNODEXArgumentOutOfRangeException under IXNODEXArgumentException, so catching the parent also
 * catches the child. IXNODEXBugException alone adds a constructor that takes just the inner
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace IXNODEX
{
    /// <summary>
    /// Common root of the hierarchy; it adds no members, so everything a handler reads (Message,
    /// InnerException, stack trace) comes from Exception.
    /// </summary>
    public class IXNODEXException : Exception
    {
        /// <summary>
        /// With no message given, Message falls back to the default text Exception supplies, which
        /// names the exception type.
        /// </summary>
        public IXNODEXException()
        {
        }

        public IXNODEXException(string message) : base(message)
        {
        }

        public IXNODEXException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Hands the serialized state to Exception's matching constructor, which restores the
        /// message and inner exception; every derived type repeats this form and forwards through
        /// here.
        /// </summary>
        protected IXNODEXException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    ///     The call to a method failed because the user refused an imporant decistion.
    ///     This is no programming failure - and hence not bug but normal behaviour.
    /// </summary>
    public class IXNODEXUserDecisionException : IXNODEXException
    {
        /// <summary>
        /// Derives straight from the root, not from any failure subtype, so a catch of this type
        /// placed before a catch of IXNODEXException lets a refusal be handled apart from real
        /// errors.
        /// </summary>
        public IXNODEXUserDecisionException()
        {
        }

        public IXNODEXUserDecisionException(string message) : base(message)
        {
        }

        public IXNODEXUserDecisionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXUserDecisionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    ///     Generic IXNODEX exception for passing argument errors (null for required attributes for example)
    /// </summary>
    public class IXNODEXArgumentException : IXNODEXException
    {
        /// <summary>
        /// Parent of IXNODEXArgumentOutOfRangeException, so a catch of this type also takes range
        /// errors.
        /// </summary>
        public IXNODEXArgumentException()
        {
        }

        public IXNODEXArgumentException(string message) : base(message)
        {
        }

        public IXNODEXArgumentException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXArgumentException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    ///     Exception if someone tries to call a non-existing method. Normally you should use an interface to call those
    ///     methods to avoid this exception.
    /// </summary>
    public class IXNODEXNotImplementedException : IXNODEXException
    {
        /// <summary>
        /// Unrelated to System.NotImplementedException: a catch of the framework type does not take
        /// this one, and a catch of this one does not take the framework type.
        /// </summary>
        public IXNODEXNotImplementedException()
        {
        }

        public IXNODEXNotImplementedException(string message) : base(message)
        {
        }

        public IXNODEXNotImplementedException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXNotImplementedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    public class KERNTODOException : IXNODEXException
    {
        /// <summary>
        /// Built like its siblings, directly under IXNODEXException, with the same forwarding
        /// constructors and no members of its own.
        /// </summary>
        public KERNTODOException()
        {
        }

        public KERNTODOException(string message) : base(message)
        {
        }

        public KERNTODOException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected KERNTODOException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    ///     Execution aborted because of timeout.
    /// </summary>
    public class IXNODEXTimeoutException : IXNODEXException
    {
        /// <summary>
        /// Not derived from System.TimeoutException, so only a catch of this type or of
        /// IXNODEXException takes it.
        /// </summary>
        public IXNODEXTimeoutException()
        {
        }

        public IXNODEXTimeoutException(string message) : base(message)
        {
        }

        public IXNODEXTimeoutException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Something is wrong with the way the method solves the problem or the logic is flawed
    /// </summary>
    public class IXNODEXLogicException : IXNODEXException
    {
        public IXNODEXLogicException()
        {
        }

        public IXNODEXLogicException(string message) : base(message)
        {
        }

        public IXNODEXLogicException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXLogicException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    ///     The robot did not respond properly or couldn't find a object (control, window) on the desktop.
    /// </summary>
    public class IXNODEXRobotException : IXNODEXException
    {
        /// <summary>
        /// Carries no details of the failed object; whatever a thrower knows about it has to go
        /// into the message or the inner exception.
        /// </summary>
        public IXNODEXRobotException()
        {
        }

        public IXNODEXRobotException(string message) : base(message)
        {
        }

        public IXNODEXRobotException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXRobotException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }


    public class IXNODEXDataException : IXNODEXException
    {
        /// <summary>
        /// Parent of IXNODEXNotFoundException, so a catch of this type handles missing records as
        /// well as other data failures.
        /// </summary>
        public IXNODEXDataException()
        {
        }

        public IXNODEXDataException(string message) : base(message)
        {
        }

        public IXNODEXDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXDataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    ///     A bug has occured. This is very bad.
    /// </summary>
    public class IXNODEXBugException : IXNODEXException
    {
        public IXNODEXBugException()
        {
        }

        public IXNODEXBugException(string message) : base(message)
        {
        }

        /// <summary>
        /// Builds the message from innerException.Flatten() and keeps the same exception as
        /// InnerException, so the thrower supplies no text and handlers can still reach the
        /// original exception and its stack trace.
        /// </summary>
        public IXNODEXBugException(Exception innerException) : base(innerException.Flatten(), innerException)
        {
        }

        public IXNODEXBugException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXBugException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Inconsistent data found in the IXNODEX system. Manually intervention needed.
    /// </summary>
    public class IXNODEXInconsistentDataException : IXNODEXException
    {
        /// <summary>
        /// Sibling of IXNODEXDataException rather than its child, so a catch of
        /// IXNODEXDataException does not take it.
        /// </summary>
        public IXNODEXInconsistentDataException()
        {
        }

        public IXNODEXInconsistentDataException(string message) : base(message)
        {
        }

        public IXNODEXInconsistentDataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXInconsistentDataException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }


    public class IXNODEXNotFoundException : IXNODEXDataException
    {
        /// <summary>
        /// Because it derives from IXNODEXDataException, a catch for it must come before any catch
        /// of IXNODEXDataException in the same try, which the compiler enforces.
        /// </summary>
        public IXNODEXNotFoundException()
        {
        }

        public IXNODEXNotFoundException(string message) : base(message)
        {
        }

        public IXNODEXNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    public class IXNODEXArgumentOutOfRangeException : IXNODEXArgumentException
    {
        /// <summary>
        /// Not a System.ArgumentOutOfRangeException, so framework-level catches of argument errors
        /// miss it; only handlers of IXNODEXArgumentException or IXNODEXException also take it.
        /// </summary>
        public IXNODEXArgumentOutOfRangeException()
        {
        }

        public IXNODEXArgumentOutOfRangeException(string message) : base(message)
        {
        }

        public IXNODEXArgumentOutOfRangeException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXArgumentOutOfRangeException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }
    }


    /// <summary>
    /// Indicates a problem exeucting a call to a webservice.
    /// QUEST-Webservices do return errors in the a legacy error schema. Reading the error code is normally not
    /// needed on  the client side.
    /// </summary>
    public class IXNODEXWebserviceException : IXNODEXException
    {
        /// <summary>
        /// Like the others it keeps no service-specific fields, so handlers see only the message
        /// and inner exception.
        /// </summary>
        public IXNODEXWebserviceException()
        {
        }

        public IXNODEXWebserviceException(string message) : base(message)
        {
        }

        public IXNODEXWebserviceException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected IXNODEXWebserviceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
