/*
 * Places and sizes a boost bar along a track from a normalized start and width, and tests whether
 * a normalized progress value falls inside the boost window. OnValidate repeats the layout
 * whenever inspector values change, so the bar can be previewed in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostIndicatorView : MonoBehaviour
{
    public RectTransform boostTransform;

    [Range(0f, 1f)]
	public float boostWidth;

    [Range(0f, 1f)]
    public float boostStart;

    [HideInInspector]
    public float minWidth = 5.7f;
    [HideInInspector]
    public float maxWidth = 358;

    [HideInInspector]
    public float minPosX = -4.5f;
    [HideInInspector]
    public float maxPosX = 342f;

    public void Initialize(float boostStart, float boostWidth)
    {
		this.boostStart = boostStart;
		this.boostWidth = boostWidth;
		float posX = Mathf.Lerp(minPosX, maxPosX, boostStart);
		float width = Mathf.Lerp(minWidth, maxWidth, boostWidth);
		// Width is capped so the bar doesn't run past maxWidth. For example, start 0.5 gives posX
		// = 168.75, and width 0.2 gives a lerp of 76.16. The candidate is 5.7 + 76.16 = 81.86,
		// which is under the cap of 358 - 168.75 = 189.25, so the width is 81.86.
		float cappedWidth = Mathf.Min(maxWidth - posX, minWidth + width);

        boostTransform.anchoredPosition = new Vector2(posX, boostTransform.anchoredPosition.y);
        boostTransform.sizeDelta = new Vector2(cappedWidth, boostTransform.sizeDelta.y);
    }

	public bool IsSuccessfulBoost(float progress)
	{
		// Both ends count as inside, and the window's end is clamped to 1. For example, start 0.9
		// with width 0.2 accepts progress from 0.9 to 1.
		return progress >= boostStart && progress <= Mathf.Min(boostStart + boostWidth, 1f);
    }

	public void OnValidate()
	{
		Initialize(boostStart, boostWidth);
	}
}
