// Stand-in for the Facebook SDK's types that the files in src/Facebook name: they are used only as
// types, no member is called, and sign-in is not rebuilt.
namespace Facebook.Unity
{
    public class AccessToken
    {
    }

    public class ResultContainer
    {
    }

    public interface IFacebookCallbackHandler
    {
    }

    public interface IFacebookResultHandler
    {
    }
}
