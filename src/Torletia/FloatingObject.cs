namespace Torletia
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Floating object class.
    /// This class is used to hold transform component and slice info of each blocks which formed a floating object
    /// </summary>
    class FloatingObject
    {
        /// <summary>
        /// A plain data holder. vertices starts as an empty list, not null, so it can be added to
        /// directly.
        /// </summary>
        public Transform t;
        public List<int> vertices = new List<int>();
    }
}
