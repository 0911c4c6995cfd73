/*
 * Internal platform tags with explicit values; Unknown is zero, so it is the default.
 */
namespace Facebook.Unity
{
    internal enum FacebookUnityPlatform
    {
        Android = 1,
        IOS = 2,
        Unknown = 0,
        WebGL = 3,
        WebPlayer = 4
    }
}
