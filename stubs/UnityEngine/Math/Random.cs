// Stand-in for Unity's engine (UnityEngine): Random (seedable).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = Environment.TickCount;
        static System.Random s_rng = new System.Random(s_seed);
        public static int seed { get => s_seed; set { s_seed = value; s_rng = new System.Random(value); } }
        /// <summary>
        /// Here value and float Range never reach 1 or max, because NextDouble stays below 1; Unity
        /// can return both ends.
        /// </summary>
        public static float value => (float)s_rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * (float)s_rng.NextDouble();
        public static int Range(int min, int max) => max > min ? s_rng.Next(min, max) : min;
        // A random point inside the circle of radius 1 (uniform over the area).
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = (float)(s_rng.NextDouble() * 2.0 * Math.PI);
                float radius = (float)Math.Sqrt(s_rng.NextDouble());
                return new Vector2(radius * (float)Math.Cos(angle), radius * (float)Math.Sin(angle));
            }
        }
    }
}
