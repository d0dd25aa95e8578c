/*
 * A serializable exception with one fixed message and no other constructor or data.
 */
using System;

namespace ProjectCommon2.Exceptions
{
    [Serializable()]
    public class MissingDataTableException : BaseException
    {
        public MissingDataTableException() : base("The DataTable to load from is missing.") { }
    }
}
