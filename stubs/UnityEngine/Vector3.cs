// Stand-in for the Unity engine's Vector3 value type (UnityEngine).
namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public override string ToString()
        {
            return System.FormattableString.Invariant($"({this.x:F1}, {this.y:F1}, {this.z:F1})");
        }
    }
}
