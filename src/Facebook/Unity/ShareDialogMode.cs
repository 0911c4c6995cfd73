/*
 * Share dialog modes with explicit values; AUTOMATIC is zero, so it is the default.
 */
namespace Facebook.Unity
{
    public enum ShareDialogMode
    {
        AUTOMATIC = 0,
        FEED = 3,
        NATIVE = 1,
        WEB = 2
    }
}
