/*
 * HTTP verbs with fixed values; GET is zero, so it is the default.
 */
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        DELETE = 2,
        GET = 0,
        POST = 1
    }
}
