/*
 * Parameterless void callback type that passes no result or status to the handler.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
