/*
 * A button base that runs its onClick callback and then treats itself as disabled for 0.2 seconds.
 * During that time, further clicks only play the reject sound and the graphics show the disabled
 * colours. Update counts the timer down and restores the default colours when it runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbstractButtonView : MonoBehaviour
{
  private const float CLICK_DEPRESS_INTERVAL = 0.2f;

  protected float clickTimer;
  protected Action onClick;
  public List<Image> bgGraphics;
  public List<Text> textGraphics;

  public Color defaultTextColor = Color.black;
  public Color disabledTextColor = Color.white;
  public Color defaultBgColor = Color.white;
  public Color disabledBgColor = Color.black;

  public virtual void Initialize(Action onClick) {
    this.onClick = onClick;
  }

  public virtual void OnClick() {
    if (this.onClick != null && !IsDisabled) {
      // Runs before the timer starts, so ClickTimerActive is still false inside the callback.
      this.onClick();

      this.clickTimer = CLICK_DEPRESS_INTERVAL;
      AudioController.PlayAndDestroy("ClickSound", CLICK_DEPRESS_INTERVAL);
      ToggleButtonStatus();
    }
    else {
      AudioController.PlayAndDestroy("RejectWorker", 0f, 0.3f);
    }
  }

  /// <summary>
  /// Subclasses can widen this. ToggleButtonStatus paints from it, so any extra condition also
  /// decides the colours.
  /// </summary>
  protected virtual bool IsDisabled {
    get {
      return ClickTimerActive;
    }
  }

  void Update() {
    if (ClickTimerActive) {
      this.clickTimer -= Time.deltaTime;    

      if (!ClickTimerActive) {
        ToggleButtonStatus();
      }
    }
  }

  protected virtual bool ClickTimerActive {
    get {
      return this.clickTimer > 0f;
    }
  }

  protected virtual void ToggleButtonStatus() {
    for (int i = 0; i < bgGraphics.Count; i++) {
      this.bgGraphics[i].color = IsDisabled ? disabledBgColor : defaultBgColor;
    }

    for (int i = 0; i < textGraphics.Count; i++) {
      this.textGraphics[i].color = IsDisabled ? disabledTextColor : defaultTextColor;
    }

  }

  public virtual void SetButtonBGColor(Color color) {
    // Stored as the default. If the click timer is running, the new colour appears only when the
    // timer ends.
    this.defaultBgColor = color;
    ToggleButtonStatus();
  }

  public virtual void SetButtonTextColor(Color color) {
    this.defaultTextColor = color;
    ToggleButtonStatus();
  }
}
