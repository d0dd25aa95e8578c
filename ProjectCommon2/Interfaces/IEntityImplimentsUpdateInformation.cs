using System;

namespace ProjectCommon2.Interfaces
{
    /// <summary>
    /// An entity whose update fields EntityDataHelper stamps.
    /// </summary>
    public interface IEntityImplimentsUpdateInformation
    {
        DateTime? UpdatedOn { get; set; }

        string UpdatedBy { get; set; }

        string UpdatedAt { get; set; }
    }
}
