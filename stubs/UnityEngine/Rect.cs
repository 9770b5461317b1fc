// Stand-in for the Unity engine's Rect value type (UnityEngine).
namespace UnityEngine
{
    public struct Rect
    {
        /// <summary>
        /// Unity's Rect constructor takes x, y, width and height; this one takes only the size.
        /// </summary>
        public Rect(float width, float height)
        {
            this.width = width;
            this.height = height;
        }

        public float width { get; }
        public float height { get; }
    }
}
