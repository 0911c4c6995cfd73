/*
 * Callback type that receives a finished request's result, restricted to IResult implementations.
 */
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
