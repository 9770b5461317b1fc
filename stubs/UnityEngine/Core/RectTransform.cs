// Stand-in for the Unity engine's RectTransform (UnityEngine); the rect is taken from sizeDelta.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get; set; }

        public Vector2 anchorMax { get; set; }

        public Vector2 offsetMin
        {
            get => new Vector2(this.anchoredPosition.x - this.sizeDelta.x * this.pivot.x, this.anchoredPosition.y - this.sizeDelta.y * this.pivot.y);
            set
            {
                Vector2 old = this.offsetMin;
                float dx = value.x - old.x, dy = value.y - old.y;
                this.sizeDelta = new Vector2(this.sizeDelta.x - dx, this.sizeDelta.y - dy);
                this.anchoredPosition = new Vector2(this.anchoredPosition.x + dx * (1f - this.pivot.x), this.anchoredPosition.y + dy * (1f - this.pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(this.anchoredPosition.x + this.sizeDelta.x * (1f - this.pivot.x), this.anchoredPosition.y + this.sizeDelta.y * (1f - this.pivot.y));
            set
            {
                Vector2 old = this.offsetMax;
                float dx = value.x - old.x, dy = value.y - old.y;
                this.sizeDelta = new Vector2(this.sizeDelta.x + dx, this.sizeDelta.y + dy);
                this.anchoredPosition = new Vector2(this.anchoredPosition.x + dx * this.pivot.x, this.anchoredPosition.y + dy * this.pivot.y);
            }
        }

        /// <summary>
        /// Built from sizeDelta alone here. Unity also adds the parent's size times the anchor
        /// spread, so stretched rects differ.
        /// </summary>
        public Rect rect => new Rect(this.sizeDelta.x, this.sizeDelta.y);
    }
}
