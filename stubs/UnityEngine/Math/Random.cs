// Plain stand-in for the Unity engine written for this project: random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();
        static int s_seed;

        public static int seed
        {
            get { return s_seed; }
            set
            {
                s_seed = value;
                s_random = new System.Random(value);
            }
        }

        public static float value
        {
            get { return (float)s_random.NextDouble(); }
        }

        // Both ends included, as the engine's float Range.
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        // The upper end excluded, as the engine's int Range.
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_random.Next(min, max);
        }
    }
}
