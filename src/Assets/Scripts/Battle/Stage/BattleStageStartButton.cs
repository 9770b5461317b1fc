/*
 * Start button for a stage that shows the cost and switches between enabled and disabled colours
 * depending on whether the player can afford it. The disabled flag changes only inside the two
 * colour setters, so the flag and the colours shown always change together. A click runs the
 * callback only while enabled and a callback is set, and plays a reject sound otherwise.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BattleStageStartButton : MonoBehaviour {

  public Text costText;
  public Text startText;
  public Image BG;

  public Color bgColor;
  public Color textColor;
  public Color disabledBgColor;
  public Color disabledTextColor;

  private Action onClick;
  private bool disabled;

  public void Initialize(float cost, string resourceName, Action onClick) {
    this.onClick = onClick;
    costText.text = cost + " " + resourceName;
    SetEnabledColors();
  }

  public void UpdateView(bool canAffordStart) {
    // Switches colours only when affordability differs from the current state, so repeated calls
    // with the same value do not repaint.
    if (!canAffordStart && !disabled) {
      SetDisabledColors();
    } else if (canAffordStart && disabled) {
      SetEnabledColors();
    }
  }

  public void OnClick() {
    if (onClick != null && !disabled) {
      onClick();
    } else {
      AudioController.PlayAndDestroy( "RejectWorker", 0f, 0.3f );
    }
    
  }

  /// <summary>
  /// Repaints with the current state's colours, after BattleStageView.SetColors has replaced
  /// bgColor and textColor from outside; a disabled button keeps its disabled colours.
  /// </summary>
  public void ForceUpdate() {
    if (disabled) {
      SetDisabledColors();
    } else {
      SetEnabledColors();
    }
  }

  private void SetDisabledColors() {
    SetColors(disabledTextColor, disabledBgColor);
    disabled = true;
  }

  private void SetEnabledColors() {
    SetColors(textColor, bgColor);
    disabled = false;
  }

  private void SetColors(Color nextTextColor, Color nextBgColor) {
    BG.color = nextBgColor;
    costText.color = nextTextColor;
    startText.color = nextTextColor;
  }
}
