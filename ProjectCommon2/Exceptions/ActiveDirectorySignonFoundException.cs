/*
 * Exception type with no members of its own: each constructor hands its arguments straight to
 * BaseException, including the protected one used for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace ProjectCommon2.Exceptions
{
    [Serializable()]
    public class ActiveDirectorySignonFoundException : BaseException
    {
        public ActiveDirectorySignonFoundException() : base() { }

        /// <summary>
        /// Wraps ex with an empty message.
        /// </summary>
        public ActiveDirectorySignonFoundException(Exception ex) : base(String.Empty, ex) { }

        public ActiveDirectorySignonFoundException(string message) : base(message) { }

        public ActiveDirectorySignonFoundException(string message, Exception ex) : base(message, ex) { }

        protected ActiveDirectorySignonFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
