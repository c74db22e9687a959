// Stand-in for UnityEngine.Random (Unity engine): a seedable generator (InitState) with Unity's
// ranges: the int Range excludes its maximum, the float Range includes it.
namespace UnityEngine
{
    /// <summary>Random numbers; the same seed gives the same sequence.</summary>
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>An int in [min, max) (min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : (int)rng.NextInt64(min, max);

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A float in [0, 1].</summary>
        public static float value => (float)(rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));
    }
}
