/*
 * Three enum values, And, Or and Nor, with default underlying values 0, 1 and 2.
 */
namespace ProjectCommon2.Enumerations
{
    public enum FilterOperator
    {
        And,
        Or,
        Nor
    }
}
