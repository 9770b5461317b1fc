// Stand-in for the Unity engine's Mathf helpers (UnityEngine).
namespace UnityEngine
{
    public static class Mathf
    {
        public static float Abs(float f) => System.Math.Abs(f);

        public static float Exp(float power) => (float)System.Math.Exp(power);

        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);

        public static float Floor(float f) => (float)System.Math.Floor(f);

        public static float Round(float f) => (float)System.Math.Round(f, System.MidpointRounding.ToEven);

        public static float Max(float a, float b) => a > b ? a : b;

        public static int Max(int a, int b) => a > b ? a : b;

        public static float Min(float a, float b) => a < b ? a : b;

        public static int Min(int a, int b) => a < b ? a : b;

        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }
}
