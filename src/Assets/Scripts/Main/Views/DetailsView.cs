/*
 * Plays an entry animation for a details panel and puts the panel back to its starting state when
 * it is disabled. Awake records the animated object's starting y. Animate fires the "Animate"
 * trigger on both animators, hides the two nav arrows and fades them back in with a coroutine.
 * OnDisable restores that y, the border color and full arrow opacity, so the next showing starts
 * from the same state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DetailsView : MonoBehaviour
{
	public Animator animator;
	public Animator borderAnimator;

	private float startingYPosition;

    public Image arrowLeft;
    public Image arrowRight;
    public Image borderImage;
    public Image detailsBG;
    public Image detailsTitleBg;
    public Image detailsTitleBorder;

    void Awake()
    {
		var rectTransform = animator.gameObject.transform as RectTransform;
        // This is captured once, before any animation has moved the panel, and OnDisable returns
        // the panel to it.
        startingYPosition = rectTransform.anchoredPosition.y;
    }

    void OnDisable()
    {
		var rectTransform = animator.gameObject.transform as RectTransform;
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, startingYPosition);
        borderImage.color = new Color(23f/255f, 23f/255f, 23f/255f);
        arrowLeft.color = new Color(arrowLeft.color.r, arrowLeft.color.g, arrowLeft.color.b, 1f);
        arrowRight.color = new Color(arrowRight.color.r, arrowRight.color.g, arrowRight.color.b, 1f);
    }

    public void Animate()
    {
        animator.SetTrigger("Animate");
        borderAnimator.SetTrigger("Animate");
        // Only alpha is changed, so each arrow keeps its RGB while hidden.
        arrowLeft.color = new Color(arrowLeft.color.r, arrowLeft.color.g, arrowLeft.color.b, 0f);
        arrowRight.color = new Color(arrowRight.color.r, arrowRight.color.g, arrowRight.color.b, 0f);
        StartCoroutine(FadeInNavArrows());
    }

    IEnumerator FadeInNavArrows()
    {
        while (arrowLeft.color.a < 1f)
        {
            // Alpha goes up by 0.05 per step, roughly 20 steps from 0 to 1, with each step waiting
            // at least 0.01 s, so the real duration depends on frame rate. The color is read from
            // the left arrow and written to both arrows, so the right arrow takes on the left's
            // RGB.
            var color = new Color(arrowLeft.color.r, arrowLeft.color.g, arrowLeft.color.b, arrowLeft.color.a + 0.05f);
            arrowLeft.color = color;
            arrowRight.color = color;
            yield return new WaitForSeconds(0.01f);
        }
    }

}
