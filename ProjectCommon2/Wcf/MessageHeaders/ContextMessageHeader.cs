using System;

namespace ProjectCommon2.Wcf.MessageHeaders
{
    /// <summary>
    /// The caller's context that a queued message carries to the service.
    /// </summary>
    [Serializable()]
    public class ContextMessageHeader
    {
    }
}
