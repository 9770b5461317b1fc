/*
 * Extension helpers for UI layout: reading a RectTransform, instantiating a named prefab under a
 * parent, and setting one anchored axis, the size, or stretch anchors.
 */
using UnityEngine;

namespace Game.Extensions
{
    public static class UnityExtensions
    {
        public static RectTransform GetRectTransform(this GameObject gameObject)
        {
            // Throws InvalidCastException when the object has a plain Transform.
            return (RectTransform) gameObject.transform;
        }

        public static T InstantiatePrefab<T>(this GameObject prefab, string name, Transform parent) where T : Component
        {
            GameObject instance = Object.Instantiate(prefab);
            instance.name = name;
            // Passing false keeps the prefab's local position, scale and anchors rather than its
            // world placement.
            instance.transform.SetParent(parent, false);
            // Returns null when the instance's root has no component of type T.
            return instance.GetComponent<T>();
        }

        public static void SetAnchoredPositionX(this RectTransform rectTransform, float x)
        {
            // anchoredPosition is a struct property, so the whole vector is rebuilt with the other
            // axis kept.
            rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
        }

        public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
        }

        public static void SetSizeDelta(this RectTransform rectTransform, float x, float y)
        {
            rectTransform.sizeDelta = new Vector2(x, y);
        }

        public static void StretchXY(this RectTransform rectTransform)
        {
            // Only the anchors change; offsets and sizeDelta stay as they were.
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
        }

        public static void StretchXTopY(this RectTransform rectTransform)
        {
            // Spans the parent's full width, with both anchors pinned to its top edge.
            rectTransform.anchorMin = new Vector2(0, 1);
            rectTransform.anchorMax = new Vector2(1, 1);
        }
    }
}
