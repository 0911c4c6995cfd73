/*
 * Internal result type that adds a CallbackId string to the public IResult contract.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
