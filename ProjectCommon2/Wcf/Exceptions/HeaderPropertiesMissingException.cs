/*
 * Puts the missing property's name into its message; a null name leaves an empty gap, since
 * String.Format writes null as empty.
 */
using System;
using ProjectCommon2.Exceptions;

namespace ProjectCommon2.Wcf.Exceptions
{
    [Serializable()]
    public class HeaderPropertiesMissingException : BaseException
    {
        public HeaderPropertiesMissingException(string propertyName)
            : base(String.Format("The message header property {0} is missing.", propertyName))
        { }
    }
}
