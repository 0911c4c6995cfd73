/*
 * Callback type taking a single bool named isUnityShown and returning nothing.
 */
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
