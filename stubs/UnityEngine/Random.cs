// Stand-in for Unity's UnityEngine.Random: a seedable generator over System.Random with Unity's range bounds.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included as in Unity: the draw's high 24 bits, so that it is not tied to an integer
        // Range of the same seed (which takes the draw modulo its span, set by the low bits for small spans).
        public static float value => (rng.Next() >> 7) / (float)(int.MaxValue >> 7);

        public static float Range(float min, float max)
        {
            return min + value * (max - min);
        }

        // max is exclusive; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? min + rng.Next() % (max - min) : max + 1 + rng.Next() % (min - max);
        }
    }
}
