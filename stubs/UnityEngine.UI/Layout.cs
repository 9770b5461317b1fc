// Stand-in for Unity UI's ScrollRect, CanvasScaler and ContentSizeFitter (UnityEngine.UI): settings holders and a plain vertical fit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }
        /// <summary>
        /// Only stored here; Unity also moves the content to match.
        /// </summary>
        public float verticalNormalizedPosition { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        // Fits the height to the Text on the same object: one line of fontSize per text line (no wrapping).
        public void SetLayoutVertical()
        {
            RectTransform rectTransform = (RectTransform)this.transform;
            Text text = this.GetComponent<Text>();
            int lineCount = text.text.Split('\n').Length;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, lineCount * text.fontSize);
        }
    }
}
