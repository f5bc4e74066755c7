/*
 * Kinds of common data; Group is the only kind defined.
 */
namespace PlayerOOB.Data
{
    public enum DataCommonType
    {
        Group
    }
}
