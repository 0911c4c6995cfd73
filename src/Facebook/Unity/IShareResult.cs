/*
 * Share result that adds a PostId string to IResult's shared status fields.
 */
namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
        string PostId { get; }
    }
}
