using System.Data;

namespace ProjectCommon2.Interfaces
{
    /// <summary>
    /// An entity that EntityCollection holds: it tracks its own state flags and loads itself
    /// from a data row.
    /// </summary>
    public interface ICustomEntity
    {
        bool? IsDirty { get; }

        bool? IsNew { get; set; }

        bool IsMarkedToDelete { get; set; }

        bool IsEqual(ICustomEntity entity, bool checkIsDirtyOnly);

        void SetManualIsDirty(bool value);

        void LoadFromDataRow(DataRow row, bool useCheckSum);
    }
}
