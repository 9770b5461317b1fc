/*
 * Upgrade button for a stat. It shows the cost and either "Ready!" or how much more of the
 * resource is needed, and greys out when the player cannot afford it or shortly after a click.
 * Update counts clickTimer down each frame. While the timer is above zero, Initialize and
 * UpdateView mark the button disabled. OnClick checks only the disabled flag, so the short lockout
 * after a click takes effect only once UpdateView runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BattleStatButtonView : MonoBehaviour {

  public Color defaultTextColor;
  public Color disabledTextColor;

  public Color defaultBgColor;
  public Color disabledBgColor;

  public Text costText;
  public Text totalText;
  public Text labelText;
  public Image bgImage;

  private static Color POSITIVE_COLOR = new Color(73f / 255f, 118f / 255f, 48f / 255f, 255f / 255f);
  private static Color NEGATIVE_COLOR = new Color(255f, 90f / 255f, 90f / 255f, 255f / 255f);

  private const float CLICK_DEPRESS_INTERVAL = 0.2f;

  private Action onClick;
  private bool disabled;

  private float clickTimer;

  /// <summary>
  /// The timer counts down past zero and stops there, so a value of 0 or below means no lockout.
  /// </summary>
  private bool ClickTimerActive { get { return clickTimer > 0; } }

  void Update() {
    if (ClickTimerActive) {
      clickTimer -= Time.deltaTime;
    }
  }

  public void Initialize(ResourceType statResource, float statCost, bool canAfford, float totalResource, Action onClick) {
    this.onClick = onClick;
    costText.text = CreateUpgradeCostText(statResource, statCost, canAfford, totalResource);

    // Disabled while the post-click timer runs or the cost cannot be paid, whichever applies.
    disabled = ClickTimerActive || !canAfford;
    ToggleButtonStatus();
  }

  public void UpdateView(ResourceType statResource, float statCost, bool canAfford, float totalResource) {
    costText.text = CreateUpgradeCostText(statResource, statCost, canAfford, totalResource);

    disabled = ClickTimerActive || !canAfford;
    ToggleButtonStatus();
  }

  public void OnClick() {
    if (onClick != null && !disabled) {
      onClick();
      // Starts the post-click lockout that Initialize and UpdateView check.
      clickTimer = CLICK_DEPRESS_INTERVAL;
      AudioController.PlayAndDestroy( "ClickSound", CLICK_DEPRESS_INTERVAL );
      AudioController.PlayAndDestroy( "Heal", 0f, 0.5f );
    }else{
      AudioController.PlayAndDestroy( "RejectWorker", 0f, 0.3f );
    }
  }

  private string CreateUpgradeCostText(ResourceType statResource, float statCost, bool canAfford, float totalResource) {
    string totalStatus;
    if (canAfford) {
      totalStatus = "Ready!";
      totalText.color = POSITIVE_COLOR;
    } else {
      float diff = statCost - totalResource;
      // Shortfalls between 0 and 1 show as "< 1", and others are rounded: cost 10 with 9.4 held
      // gives "Need < 1 More", and with 7.6 held the 2.4 rounds to "Need 2 More".
      string diffString = diff < 1 && diff > 0 ? "< 1" : Mathf.Round(diff).ToString();
      totalStatus = "Need " + diffString + " More";
      totalText.color = NEGATIVE_COLOR;
    }
    totalText.text = totalStatus;

    // Besides returning the cost label, the method has already written the status text and its
    // colour to totalText.
    return statCost + " " + ReferenceDataManager.GetNameForItem(statResource);
  }

  private void ToggleButtonStatus() {
    bgImage.color = disabled ? disabledBgColor : defaultBgColor;

    labelText.color = disabled ? disabledTextColor : defaultTextColor;
    costText.color = disabled ? disabledTextColor : defaultTextColor;
  }

  public virtual void SetButtonBGColor(Color color) {
    // Only the default colours can be changed here. The repaint applies the new colour at once if
    // the button is enabled, and the disabled colours stay in place while it is disabled.
    defaultBgColor = color;
    ToggleButtonStatus();
  }

  public virtual void SetButtonTextColor(Color color) {
    defaultTextColor = color;
    ToggleButtonStatus();
  }
}
