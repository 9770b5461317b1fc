/*
 * Runs the page navigation bar. Start builds the GamePage-to-Page map from the four page/button
 * pairs, opens Main.STARTING_PAGE and spaces the buttons. OnClick switches pages through
 * ChangeToPage, which enables one page, disables the rest, notifies main and starts a global fade.
 * Update drives that fade by evaluating transitionCurve into the fade image's alpha.
 * PlayNotificationAnimation flags a page, and opening the page clears the flag. SetButtonStatus
 * hides or shows a button and spreads the remaining ones evenly across the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NavMenuView : MonoBehaviour
{
    public Dictionary<GamePage, Page> pages;

    public Color buttonEnabledBGColor;
    public Color buttonEnabledTextColor;
    public Color buttonDisabledBGColor;
    public Color buttonDisabledTextColor;

    public GamePage currentPage;
    public GamePage startingPage;
    public Main main;

    public GameObject researchPage;
    public GameObject researchButton;

    public GameObject productionPage;
    public GameObject productionButton;

    public GameObject logPage;
    public GameObject logButton;

    public GameObject combatPage;
    public GameObject combatButton;

    public Animator fadeLayer;
    public Animator globalFadeLayer;
    public Image globalFadeLayerImage;

    public AnimationCurve transitionCurve;

    private PageTransitionTimer pageTransitionTimer;
    private float transitionAlpha = 0;

    void Start()
    {
        // Enumeration must match the order of this dictionary
        pages = new Dictionary<GamePage, Page>();
        pages.Add(GamePage.Production, new Page(productionPage, productionButton));
        pages.Add(GamePage.Research, new Page(researchPage, researchButton));
        pages.Add(GamePage.Log, new Page(logPage, logButton));
        pages.Add(GamePage.Combat, new Page(combatPage, combatButton));

        startingPage = Main.STARTING_PAGE;
        ChangeToPage(pages[startingPage]);
        RecalculateButtonTransforms();

        foreach (Page p in pages.Values)
        {
            // Every notification highlight starts hidden, including the starting page's.
            p.shaderAnim.gameObject.SetActive(false);
        }
        TriggerFadeAnimation();
    }

    void Update()
    {
        // Fade layer animation
        if (pageTransitionTimer != null)
        {
			
            pageTransitionTimer.Update(Time.deltaTime);

            // The curve maps the timer's progress to the fade image's alpha; only the alpha
            // channel is changed.
            transitionAlpha = transitionCurve.Evaluate(pageTransitionTimer.FillPercent);
            globalFadeLayerImage.color = new Color(globalFadeLayerImage.color.r, globalFadeLayerImage.color.g, globalFadeLayerImage.color.b, transitionAlpha);
			
            if (pageTransitionTimer.Complete)
            {
                pageTransitionTimer = null;
                // Once the timer completes, it is dropped and the fade layer is hidden, so Update
                // stops touching the image.
                globalFadeLayer.gameObject.SetActive(false);
            }
        }
    }
	
	void OnEnable()
	{
		TriggerFadeAnimation();
	}
	
    public void TriggerFadeAnimation()
    {
        fadeLayer.gameObject.SetActive(true);
		fadeLayer.SetTrigger("Animate");
    }

    public void TriggerGlobalFadeAnimation()
    {

        if (gameObject.activeSelf)
        {
            globalFadeLayer.gameObject.SetActive(true);
            // A new timer replaces any running one, so a page change during a fade starts the fade
            // over.
            pageTransitionTimer = new PageTransitionTimer(0.4f, 0, 1);
        }
        else
        {
            globalFadeLayer.gameObject.SetActive(false);
        }
    }

    public void OnClick(int buttonIndex)
    {
        AudioController.PlayAndDestroy("ClickSound", 0.2f);
        // The int is cast to GamePage, and the lookup throws KeyNotFoundException for a value
        // missing from pages. The click sound and lookup happen before the same-page check.
        Page newPage = pages[(GamePage)buttonIndex];

        // If already on this page, do nothing
        if ((int)currentPage == buttonIndex)
        {
            return;
        }

        currentPage = (GamePage)buttonIndex;
        ChangeToPage(newPage);
    }

    public void ChangeToPage(Page newPage)
    {
        EnablePage(newPage);

        // Disable all other pages
        foreach (Page p in pages.Values)
        {
            if (p != newPage)
            {
                DisablePage(p);
            }
        }

        main.OnPageChange(currentPage);
        TriggerGlobalFadeAnimation();
        // Opening a page clears its notification animation and highlight.
        newPage.notificationAnimator.SetBool("Animating", false);
        newPage.shaderAnim.gameObject.SetActive(false);
    }

    public void PlayNotificationAnimation(GamePage gamePage)
    {
        Page page = pages[gamePage];
        // The notification is only started once the button text's Animator is initialized.
        if (page.notificationAnimator.isInitialized)
        {
            page.notificationAnimator.SetBool("Animating", true);
            page.shaderAnim.gameObject.SetActive(true);
        }
    }

    public void SetButtonStatus(GamePage gamePage, bool status)
    {
        Page p = pages[gamePage];
        p.buttonBG.gameObject.SetActive(status);
        RecalculateButtonTransforms();
    }

    private void EnablePage(Page page)
    {
        page.gameObject.SetActive(true);
        page.buttonBG.color = buttonEnabledBGColor;
        page.text.color = buttonEnabledTextColor;
    }

    private void DisablePage(Page page)
    {
        page.gameObject.SetActive(false);
        page.buttonBG.color = buttonDisabledBGColor;
        page.text.color = buttonDisabledTextColor;
    }

    // Shifts buttons over based on active status
    private void RecalculateButtonTransforms()
    {
        float width = ((RectTransform)transform).rect.width;
        int activeButtons = GetActiveButtons();
        // For example, a bar 600 wide with 3 active buttons gives a spacing of 200. The buttons
        // sit at x 0, 200 and 400, and all but the last are 3 narrower (197). With no active
        // buttons the loop below skips every page.
        float spacing = width / activeButtons;
        int i = 0;

        // Buttons are placed in the dictionary's enumeration order, which is why Start adds pages
        // in enum order.
        foreach (Page p in pages.Values)
        {
            // Don't move these, they are already correctly positioned
            GameObject image = p.buttonBG.gameObject;
            if (!image.activeSelf)
            {
                continue;
            }

            // We need to offset the width and position to give the perception
            // of space between buttons (all but last)
            float buttonWidth = (i == activeButtons - 1) ? spacing : (spacing - 3);

            RectTransform t = image.transform as RectTransform;
            t.sizeDelta = new Vector2(buttonWidth, t.sizeDelta.y);
            t.anchoredPosition = new Vector2(i * spacing, t.anchoredPosition.y);
            i++;
        }
    }

    private int GetActiveButtons()
    {
        int total = 0;
        foreach (Page p in pages.Values)
        {
            GameObject go = p.buttonBG.gameObject;
            if (go.activeSelf)
            {
                total++;
            }
        }
        return total;
    }

}

/// <summary>
/// Bundles a page's root object with its button's Image, Text, the text's Animator and a highlight
/// Image, all looked up from the button object.
/// </summary>
public class Page
{
    public GameObject gameObject;
    public Image buttonBG;
    public Text text;
    public bool unlocked;
    public Animator notificationAnimator;
    public Image shaderAnim;

    public Page(GameObject page, GameObject button)
    {
        this.gameObject = page;
        this.buttonBG = this.GetButtonImage(button);
        this.text = this.GetButtonText(button);
        this.notificationAnimator = this.GetButtonTextAnimator(this.text);
        Image[] images = button.GetComponentsInChildren<Image>();
        // GetComponentsInChildren includes the button's own Image, so index 1 is the next Image
        // found under it. A button with fewer than two Images throws here.
        this.shaderAnim = images[1];
    }

    private Image GetButtonImage(GameObject button)
    {
        return button.GetComponent<Image>();
    }

    private Text GetButtonText(GameObject button)
    {
        return button.GetComponentInChildren<Text>();
    }

    private Animator GetButtonTextAnimator(Text buttonText)
    {
        return buttonText.GetComponent<Animator>();
    }
}
