/*
 * Group creation result that adds the new GroupId string to IResult's fields.
 */
namespace Facebook.Unity
{
    public interface IGroupCreateResult : IResult
    {
        string GroupId { get; }
    }
}
