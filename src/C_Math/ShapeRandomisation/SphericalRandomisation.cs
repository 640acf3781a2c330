using UnityEngine;

namespace C_Math.ShapeRandomisation
{
    public static class SphericalRandomisation
    {
        /// <summary>
        /// count points in order, evenly spaced on the circle of radius around center in the XY
        /// plane, from a random starting angle.
        /// </summary>
        public static Vector3[] RandomiseSequentialOnSphere(float radius, int count, Vector3 center)
        {
            Vector3[] points = new Vector3[count];
            float start = Random.Range(0, 2 * Mathf.PI);
            for (int i = 0; i < count; i++)
            {
                float angle = start + 2 * Mathf.PI * i / count;
                points[i] = center + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius;
            }
            return points;
        }
    }
}
