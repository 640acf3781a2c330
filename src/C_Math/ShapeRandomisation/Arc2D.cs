/*
 * Holds an arc's minimum and maximum extent and its radius, with no behaviour.
 */
using UnityEngine;

namespace C_Math.ShapeRandomisation
{
    public class Arc2D 
    {
        public float minArc;
        public float maxArc;
        public float radius;
    }

}
