/*
 * A serializable exception with one fixed message and no way to attach an inner exception.
 */
using System;
using ProjectCommon2.Exceptions;

namespace ProjectCommon2.Wcf.Exceptions
{
    [Serializable()]
    public class HeaderNotFoundException : BaseException
    {
        public HeaderNotFoundException() : base("The message header was not found.") { }
    }
}
