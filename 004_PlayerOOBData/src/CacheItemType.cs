/*
 * Tells whether a cached item holds text or binary data.
 */
namespace PlayerOOB.Data
{
    public enum cacheItemType
    {
        String,
        Binary
    }
}
