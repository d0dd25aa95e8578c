/*
 * Carries only the message its caller passes and has no other constructor.
 */
using System;

namespace ProjectCommon2.Exceptions
{
    [Serializable()]
    public class PropertyNotFoundException : BaseException
    {
        public PropertyNotFoundException(string message) : base(message) { }
    }
}
