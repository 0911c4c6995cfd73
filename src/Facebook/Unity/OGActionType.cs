/*
 * Action kinds SEND, ASKFOR and TURN with explicit values; SEND is zero, so it is the default.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        ASKFOR = 1,
        SEND = 0,
        TURN = 2
    }
}
