/*
 * Plays an error animation on a details arrow that shows a message, and resets the text and colors
 * when OnAnimationComplete is called or the object is disabled. While an animation is running,
 * further requests are ignored. The collapsed-indicator callback receives false when an animation
 * starts and true on each reset.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Display;

public class DetailsArrowView : MonoBehaviour
{
	public UnityEngine.UI.Text errorText;
    public UnityEngine.UI.Image downArrow;
    public UnityEngine.UI.Image BG;
	public UnityEngine.UI.Image border;
    public Animator animator;
	private System.Action<bool> SetCollapsedIndicatorStatus;

    public Color defaultArrowColor = Color.black;
    public Color defaultBGColor = Color.white;

    private bool animating;

    void Start()
	{
		// Start replaces any animator set in the inspector with this object's own Animator and
		// keeps it off until an error plays.
		animator = GetComponent<Animator>();
		animator.enabled = false;
	}

	void OnDisable()
    {
		Reset();
        if (SetCollapsedIndicatorStatus != null)
		{
			SetCollapsedIndicatorStatus(true);
		}
    }

    public void OnAnimationComplete()
    {
		Reset();
		if (SetCollapsedIndicatorStatus != null)
		{
			SetCollapsedIndicatorStatus(true);
		}
    }

    public void Initialize(System.Action<bool> setCollapsedIndicatorStatus)
    {
		this.SetCollapsedIndicatorStatus = setCollapsedIndicatorStatus;
    }

    public void PlayErrorAnimation(string message, bool isDarkMode)
	{
        if (animating)
        {
            return;
        }

        animator.enabled = true;

		// Unlike the reset paths, this call has no null check, so Initialize must have supplied a
		// callback before any error plays.
		SetCollapsedIndicatorStatus(false);
		errorText.text = message;
		animating = true;

        if (isDarkMode)
        {
            this.animator.SetTrigger("AnimateDark");
        }
        else
        {
            this.animator.SetTrigger("Animate");
        }
	}

	private void Reset()
	{
		errorText.gameObject.SetActive(false);
		BG.color = defaultBGColor;
		downArrow.color = defaultArrowColor;
		animating = false;

        // Reset also runs from OnDisable, where the animator field may not have been set yet.
        if (animator != null)
        {
            animator.enabled = false;
        }
    }
}
