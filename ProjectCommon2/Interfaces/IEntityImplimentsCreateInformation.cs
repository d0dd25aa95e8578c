using System;

namespace ProjectCommon2.Interfaces
{
    /// <summary>
    /// An entity whose create fields EntityDataHelper stamps while it is new.
    /// </summary>
    public interface IEntityImplimentsCreateInformation
    {
        bool? IsNew { get; set; }

        DateTime? CreatedOn { get; set; }

        string CreatedBy { get; set; }

        string CreatedAt { get; set; }
    }
}
