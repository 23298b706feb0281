// Part of the Unity engine stand-in: Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>
        /// A seed feeds System.Random here, so the values drawn after InitState differ from the
        /// ones Unity gives for the same seed.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        internal static void Reseed() => rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive)
        {
            float r = minInclusive + (maxInclusive - minInclusive) * value;
            return Math.Clamp(r, Math.Min(minInclusive, maxInclusive), Math.Max(minInclusive, maxInclusive));
        }

        // 2^24 + 1 evenly spaced values from 0 to 1, both ends included.
        public static float value => rng.Next(0, 16777217) / 16777216f;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    float x = (float)(rng.NextDouble() * 2.0 - 1.0);
                    float y = (float)(rng.NextDouble() * 2.0 - 1.0);
                    float z = (float)(rng.NextDouble() * 2.0 - 1.0);
                    if (x * x + y * y + z * z <= 1f)
                    {
                        return new Vector3(x, y, z);
                    }
                }
            }
        }
    }
}
