/*
 * Token refresh result that adds an AccessToken to the common IResult fields.
 */
namespace Facebook.Unity
{
    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
