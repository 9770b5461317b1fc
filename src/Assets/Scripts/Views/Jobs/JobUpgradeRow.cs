/*
 * Renders one upgrade's name, optional subtitle, level, effect, cost and action label, and
 * forwards taps to the callback set in Initialize. The label reads UNLOCK while the upgrade is
 * locked, then UPGRADE, then MAX, and the button background turns grey whenever the action is
 * unavailable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a job's upgrade options: shows a JobUpgradeViewModel and unlocks or levels up the upgrade when tapped.
/// </summary>
public class JobUpgradeRow : MonoBehaviour
{
    private const string UNLOCK_LABEL = "UNLOCK";
    private const string UPGRADE_LABEL = "UPGRADE";
    private const string MAX_LABEL = "MAX";

    private static Color AVAILABLE_BUTTON_COLOR = Color.white;
    private static Color UNAVAILABLE_BUTTON_COLOR = new Color(76f/255f, 76f/255f, 76f/255f, 1f);

    public Text nameText;
    public Text subtitleText;
    public Text levelText;
    public Text effectText;
    public Text costText;
    public Text buttonText;
    public Image buttonBgImage;

    private Action onSelect;

    public void Initialize(Action onSelect)
    {
        this.onSelect = onSelect;
    }

    public void UpdateView(JobUpgradeViewModel viewModel, bool unlocked, string unlockCost, bool available)
    {
        nameText.text = viewModel.displayName;
        // An empty or null subtitle hides its text object altogether.
        subtitleText.gameObject.SetActive(!string.IsNullOrEmpty(viewModel.subtitle));
        subtitleText.text = viewModel.subtitle;
        // A cap of 0 or less means the level is uncapped: level 3 with cap 5 shows "LV 3/5", and
        // with cap 0 just "LV 3".
        levelText.text = viewModel.cap > 0 ? "LV " + viewModel.level + "/" + viewModel.cap : "LV " + viewModel.level;
        effectText.text = viewModel.effect;

        // A locked upgrade shows the unlock cost passed in by the caller, not the view model's
        // level-up cost.
        if (!unlocked)
        {
            costText.text = unlockCost;
            buttonText.text = UNLOCK_LABEL;
        }
        else if (viewModel.atMax)
        {
            costText.text = string.Empty;
            buttonText.text = MAX_LABEL;
        }
        else
        {
            costText.text = viewModel.cost;
            buttonText.text = UPGRADE_LABEL;
        }

        buttonBgImage.color = available ? AVAILABLE_BUTTON_COLOR : UNAVAILABLE_BUTTON_COLOR;
    }

    public void OnClick()
    {
        // A tap before Initialize does nothing.
        if (onSelect != null)
        {
            onSelect();
        }
    }
}
