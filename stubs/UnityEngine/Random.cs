// Stand-in for the Unity engine's Random (UnityEngine).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // max is exclusive, as in Unity's integer overload
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        // both ends inclusive, as in Unity's float overload
        public static float Range(float min, float max)
        {
            return min + (float) generator.NextDouble() * (max - min);
        }
    }
}
