/*
 * The two HTTP verbs a request can use: GET or POST.
 */
namespace PlayerOOB.Data
{
    public enum HttpMethod
    {
        Get,
        Post
    }
}
