/*
 * Drives a speed-boost panel that shows a signal progress bar, the boost multiplier, the remaining
 * boost time and a signal button. Initialize stores three callbacks and wires the button to
 * OnButtonClick, so it must run before the first click. UpdateView reads static state on Main on
 * every call, then picks colors and the button state from whether the boost is ready and whether
 * an ad is ready. The contrastColors flag, flipped by ToggleContrastColors, swaps the palette for
 * the multiplier and time text. A click first asks for ready ads and then triggers acceleration
 * only if an ad reports ready.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class JobAdView : MonoBehaviour {

   private const string ENABLED_TEXT = "1.5X";

   private const string AD_UNREADY_TEXT = "No Signal Detected";

   private const string DISABLED_TEXT = "None";

   private const string PROGRESS_BAR_LABEL = "Signal Strength";

   public JobAdSignalButton signalButton;

   public ProgressBarView progressBarView;

   public Text accelerationText;

   public Text timeRemainingText;

   public Image progressBarFill;

   public Image progressBarBorder;

   public Text progressBarTextItem;

   public Text progressBarQuantity;

   public Image bgImage;

   public Image borderImage;

   public Text accelerationLabel;

   public Text remainingLabel;

   /// <summary>
   /// Invoked on a click once an ad is ready, and its bool result is ignored. Unlike the other two
   /// callbacks it is invoked without a null check, so Initialize must be given a non-null value
   /// before any click.
   /// </summary>
   private Func<bool> triggerTimeAcceleration;

   /// <summary>
   /// Optional: when null, IsAdReady reports false.
   /// </summary>
   private Func<bool> isAdReady;

   /// <summary>
   /// Optional: when null, CheckForReadyAds does nothing.
   /// </summary>
   private Action checkForReadyAds;

   private static Color CONTRAST_POSITIVE_COLOR = new Color(117/255f, 1f, 83/255f, 1f);

   private static Color CONTRAST_NEGATIVE_COLOR = new Color(1f, 129/255f, 129/255f, 1f);

   private static Color CONTRAST_REMAINING_TEXT_COLOR = Color.white;

   private static Color REMAINING_TEXT_COLOR = new Color(49f/255f, 49f/255f, 49f/255f, 1f);

   private static Color POSITIVE_COLOR = new Color(73f/255f, 118f/255f, 48f/255f, 1f);

   private static Color NEGATIVE_COLOR = new Color(122/255f, 0f, 0f, 1f);

   private static Color DEFAULT_PROGRESS_TEXT_COLOR = new Color(66/255f, 66/255f, 66/255f, 1f);

   private static Color DEFAULT_PROGRESS_FILL_COLOR = Color.white;

   private static Color DEFAULT_PROGRESS_BORDER_COLOR = new Color(139/255f, 139/255f, 139/255f, 1f);

   private static Color READY_PROGRESS_FILL_COLOR = new Color(117/255f, 1f, 83/255f, 1f);

   private static Color READY_PROGRESS_BORDER_COLOR = new Color(0f, 161/255f, 28/255f, 1f);

   private static Color READY_PROGRESS_TEXT_COLOR = Color.black;

   /// <summary>
   /// False by default, which selects the darker palette. ToggleContrastColors flips it, and the
   /// change shows on the next UpdateView.
   /// </summary>
   private bool contrastColors;

   public void Initialize(Func<bool> triggerTimeAcceleration, Func<bool> isAdReady, Action checkForReadyAds) {
      this.triggerTimeAcceleration = triggerTimeAcceleration;
      this.isAdReady = isAdReady;
      this.checkForReadyAds = checkForReadyAds;
      signalButton.Initialize(OnButtonClick);
      progressBarView.Initialize(PROGRESS_BAR_LABEL);
   }

   public void UpdateView(float currentSignal, float maxSignal) {
      // Passes the missing signal rather than the current one. With currentSignal 30 and maxSignal
      // 100, the bar receives 70 of 100.
      progressBarView.UpdateProgressBar(maxSignal - currentSignal, maxSignal);

      if (Main.SpeedBoostEnabled) {
         accelerationText.text = ENABLED_TEXT;
         accelerationText.color = contrastColors ? CONTRAST_POSITIVE_COLOR : POSITIVE_COLOR;
      } else {
         accelerationText.text = DISABLED_TEXT;
         accelerationText.color = contrastColors ? CONTRAST_NEGATIVE_COLOR : NEGATIVE_COLOR;
      }

      // There are three states. If the boost is not ready, the bar uses default colors and the
      // button is on. If the boost is ready but no ad is ready, the bar uses default colors and
      // the button is off. If both are ready, the bar turns green and the button is on.
      if (!Main.IsSpeedBoostReady()) {
         progressBarFill.color = DEFAULT_PROGRESS_FILL_COLOR;
         progressBarBorder.color = DEFAULT_PROGRESS_BORDER_COLOR;
         progressBarTextItem.color = DEFAULT_PROGRESS_TEXT_COLOR;
         progressBarQuantity.color = DEFAULT_PROGRESS_TEXT_COLOR;
         signalButton.ToggleButtonState(true);
      } else if (Main.IsSpeedBoostReady() && !IsAdReady()) {
         progressBarFill.color = DEFAULT_PROGRESS_FILL_COLOR;
         progressBarBorder.color = DEFAULT_PROGRESS_BORDER_COLOR;
         progressBarTextItem.color = DEFAULT_PROGRESS_TEXT_COLOR;
         progressBarQuantity.color = DEFAULT_PROGRESS_TEXT_COLOR;
         // This is the only branch that passes false to ToggleButtonState.
         signalButton.ToggleButtonState(false);
      } else {
         progressBarFill.color = READY_PROGRESS_FILL_COLOR;
         progressBarBorder.color = READY_PROGRESS_BORDER_COLOR;
         progressBarTextItem.color = READY_PROGRESS_TEXT_COLOR;
         progressBarQuantity.color = READY_PROGRESS_TEXT_COLOR;
         signalButton.ToggleButtonState(true);
      }

      // Truncates speedBoostTimer to whole seconds. Minutes and Seconds leave out whole hours, so
      // 3725 seconds displays as "2m 5s".
      TimeSpan timer = new TimeSpan(0, 0, (int) Main.speedBoostTimer);

      timeRemainingText.text = timer.Minutes + "m " + timer.Seconds + "s";
      timeRemainingText.color = contrastColors ? CONTRAST_REMAINING_TEXT_COLOR : REMAINING_TEXT_COLOR;
   }

   public void OnButtonClick() {
      // Runs the refresh callback first so that the readiness check sees its effect.
      CheckForReadyAds();
      if (IsAdReady()) {
         triggerTimeAcceleration.Invoke();
      }
   }

   public bool IsAdReady() {
      return isAdReady != null ? isAdReady.Invoke() : false;
   }

   public void CheckForReadyAds() {
      if (checkForReadyAds != null) {
         checkForReadyAds.Invoke();
      }
   }

   /// <summary>
   /// Applies panel theme colors. This is separate from the contrast palette that UpdateView
   /// applies to the multiplier and time values; textColor reaches only the two static labels.
   /// </summary>
   public void SetColor(Color bgColor, Color borderColor, Color textColor, Color buttonBgColor, Color buttonTextColor) {
      bgImage.color = bgColor;
      borderImage.color = borderColor;
      signalButton.SetButtonBGColor(buttonBgColor);
      signalButton.SetButtonTextColor(buttonTextColor);
      accelerationLabel.color = textColor;
      remainingLabel.color = textColor;
   }

   public void ToggleContrastColors() {
      contrastColors = !contrastColors;
   }
}
