using UnityEngine;
using UnityEngine.Rendering;

namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        /// <summary>
        /// Returns TRUE if the type of this component is the same type or a subclass of T
        /// </summary>
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            // Also true when T is an interface the component implements; false for a null
            // component.
            return t is T;
        }
    }
}
