/*
 * Counterpart to the string-based mobile callback handler, with the same three completions, except
 * that each one receives a ResultContainer instead of a string.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookResultHandler : IFacebookResultHandler
    {
        void OnAppInviteComplete(ResultContainer resultContainer);
        void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);
        void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
    }
}
