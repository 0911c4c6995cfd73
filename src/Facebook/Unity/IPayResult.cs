/*
 * Payment result that adds a numeric ErrorCode to the common IResult fields.
 */
namespace Facebook.Unity
{
    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }
}
