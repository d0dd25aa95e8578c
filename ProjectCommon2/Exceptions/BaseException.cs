/*
 * A serializable root for the library's exceptions. Each public constructor passes straight to
 * Exception, and the protected one lets serialization rebuild derived exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace ProjectCommon2.Exceptions
{
    /// <summary>
    /// The base class of the library's own exceptions.
    /// </summary>
    [Serializable()]
    public class BaseException : Exception
    {
        public BaseException() : base() { }

        public BaseException(string message) : base(message) { }

        public BaseException(string message, Exception ex) : base(message, ex) { }

        protected BaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
