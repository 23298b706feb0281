using UnityEngine;

namespace Rennotra.Math
{
    public static class Rand
    {
        /// <summary>
        /// True with the given chance, from 0 to 1.
        /// </summary>
        public static bool Bool(float chance)
        {
            return Random.value < chance;
        }

        /// <summary>
        /// A random point inside the unit cube of the transform: its position, rotation and scale.
        /// </summary>
        public static Vector3 RandomInsideTransform(Transform volume)
        {
            return volume.TransformPoint(new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)));
        }
    }
}
