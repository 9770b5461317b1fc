// Stand-in for the Unity engine's Rect value type (UnityEngine).
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public override string ToString()
        {
            return System.FormattableString.Invariant($"(x:{this.x:F2}, y:{this.y:F2}, width:{this.width:F2}, height:{this.height:F2})");
        }
    }
}
