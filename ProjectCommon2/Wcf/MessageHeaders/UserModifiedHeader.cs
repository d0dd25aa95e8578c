using System;

namespace ProjectCommon2.Wcf.MessageHeaders
{
    /// <summary>
    /// Who created or updated an entity, when and on which machine; EntityDataHelper stamps these
    /// values on the entity.
    /// </summary>
    public class UserModifiedHeader
    {
        public DateTime? CreateDatetime { get; set; }
        public DateTime? UpdateDatetime { get; set; }
        public string CreatedByUser { get; set; }
        public string CreatedAtMachine { get; set; }
        public string UpdatedByUser { get; set; }
        public string UpdatedAtMachine { get; set; }
    }
}
