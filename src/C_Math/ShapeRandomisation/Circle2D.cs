/*
 * Holds circle settings as plain serializable fields.
 */
using UnityEngine;

namespace C_Math.ShapeRandomisation
{
    [System.Serializable()]
    public class Circle2D
    {
        public float radius;
        public float initial;
        /// <summary>
        /// Range only clamps the Inspector slider, not values set from code.
        /// </summary>
        [Range(0, 360)]
        public float increment;
        public bool antiClockwise;

    }

}
