/*
 * Two values; SortHelper negates its comparison result for Descending.
 */
namespace ProjectCommon2.Enumerations
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
