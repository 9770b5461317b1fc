/*
 * Fills the prestige screen's labels from bonus values the caller computes and runs a three-tap
 * confirmation on the depart button. Initialize stores the next prestige level, and UpdateView and
 * the current-bonus colouring read that stored level, so Initialize has to run first.
 * RegisterPrestigeIntent and ResetPrestigeIntent change the tap counter and refresh the button
 * text. The caller then checks IsPrestigeConfirmed to see whether enough taps were made.
 */
using Game.Extensions;
using Opencoding.CommandHandlerSystem.Handlers;
using UnityEngine;
using UnityEngine.UI;

public class PrestigeViewController: MonoBehaviour {

  private const string NO_PRESTIGE_TEXT = "None";

  /// <summary>
  /// These static colours mark the "no prestige yet" state; the contrast variant is used when
  /// contrastColors is set.
  /// </summary>
  public static Color CONTRAST_NEGATIVE_COLOR = new Color(1, 129f/255f, 129f/255f, 1);
  public static Color NEGATIVE_COLOR = new Color(122f/255f, 0, 0, 1);
  public bool contrastColors;
  public UnityEngine.UI.Text buttonText;
  public UnityEngine.UI.Text mainCurrentBonus;
  public UnityEngine.UI.Text mainNextBonus;
  public UnityEngine.UI.Text mainCurrentLabel;
  public UnityEngine.UI.Text mainNextLabel;
  public UnityEngine.UI.Text detailsTotalDepartures;
  public UnityEngine.UI.Text detailsCurrentPrestigeBonus;
  public UnityEngine.UI.Text detailsNextPrestigeBonus;
  public UnityEngine.UI.Text detailsNextCherryBonus;
  public UnityEngine.UI.Text detailsNextTotalBonus;
  public UnityEngine.UI.Text detailsCherryLabel;
  public RectTransform simplifiedTotalTransform;
  public UnityEngine.UI.Text totalJobMultiplierText;
  public Color positiveColor = new Color(0.28627452f, 0.4627451f,0.1882353f,1f);
  /// <summary>
  /// This is set only by Initialize. A value of 1 or less means no departures have happened yet.
  /// </summary>
  private int nextPrestigeLevel;

  private const int TAPS_TO_PRESTIGE = 3;
  /// <summary>
  /// RegisterPrestigeIntent increments this with no upper bound, and only ResetPrestigeIntent
  /// returns it to zero.
  /// </summary>
  public int prestigeTaps = 0;

  public void Initialize(int nextPrestigeLevel, 
    float currentTotalBonus,
    float nextPrestigeBonus, 
    float nextCherryBonus, 
    float nextTotalBonus, 
    int currentCherries) {
    this.nextPrestigeLevel = nextPrestigeLevel;
    this.buttonText.text = GetButtonMessage();
    this.UpdateCurrentBonusText(currentTotalBonus);
    this.mainNextBonus.text = this.GetFormattedFactorText(nextTotalBonus);
    // Departures are one less than the next level, so level 4 shows "3".
    this.detailsTotalDepartures.text = (nextPrestigeLevel - 1).ToString();
    this.detailsCurrentPrestigeBonus.text = this.GetFormattedFactorText(currentTotalBonus);
    this.detailsNextPrestigeBonus.text = this.GetFormattedBonusText(nextPrestigeBonus);
    this.detailsNextCherryBonus.text = this.GetFormattedBonusText(nextCherryBonus);
    this.detailsNextTotalBonus.text = this.GetFormattedFactorText(nextTotalBonus);
    this.detailsCherryLabel.text = GetDetailsCherryLabel(currentCherries);
  }

  public void UpdateView(
    float currentTotalBonus,
    float nextPrestigeBonus, 
    float nextCherryBonus, 
    float nextTotalBonus, 
    int currentCherries) {
    this.UpdateCurrentBonusText(currentTotalBonus);
    this.mainNextBonus.text = this.GetFormattedFactorText(nextTotalBonus);
    this.detailsTotalDepartures.text = (nextPrestigeLevel - 1).ToString();
    this.detailsCurrentPrestigeBonus.text = this.GetFormattedFactorText(currentTotalBonus);
    this.detailsNextPrestigeBonus.text = this.GetFormattedBonusText(nextPrestigeBonus);
    this.detailsNextCherryBonus.text = this.GetFormattedBonusText(nextCherryBonus);
    this.detailsNextTotalBonus.text = this.GetFormattedFactorText(nextTotalBonus);
    this.detailsCherryLabel.text = GetDetailsCherryLabel(currentCherries);
  }

  /// <summary>
  /// At level 1 or below the main bonus reads "None" in the negative colour; otherwise it shows the
  /// factor in the positive colour. The job multiplier text turns positive either after a prestige
  /// or while Main.SpeedBoostEnabled is set.
  /// </summary>
  private void UpdateCurrentBonusText(float currentTotalBonus) {
    if(this.nextPrestigeLevel <= 1) {
      this.mainCurrentBonus.color = contrastColors ? CONTRAST_NEGATIVE_COLOR : NEGATIVE_COLOR;
      this.mainCurrentBonus.text = NO_PRESTIGE_TEXT;
    }
    else {
      this.mainCurrentBonus.color = positiveColor;
      this.mainCurrentBonus.text = this.GetFormattedFactorText(currentTotalBonus);
    }
    if(this.nextPrestigeLevel > 1 || Main.SpeedBoostEnabled) {
      this.totalJobMultiplierText.color = positiveColor;
    }
    else {
      this.totalJobMultiplierText.color = contrastColors ? CONTRAST_NEGATIVE_COLOR : NEGATIVE_COLOR;
    }
  }

  private string GetFormattedBonusText(float bonusValue) {
    // The value is rounded to three decimals using Math.Round's default midpoint rule, so 1.23456
    // becomes "1.235". GetFormattedFactorText appends "x", turning 1.5 into "1.5x".
    return System.Math.Round(bonusValue, 3).ToString();
  }

  private string GetFormattedFactorText(float bonusValue) {
    return System.Math.Round(bonusValue, 3).ToString() + "x";
  }

  private string GetDetailsCherryLabel(int currentCherries) {
    // The label multiplies the cherry count by Main's boost factor, so 4 cherries give "(4 x "
    // followed by the factor.
    return "Bonus Gained from Cherries (" + currentCherries + " x " + this.GetFormattedBonusText(Main.PRESTIGE_BONUS_SPEED_BOOST_FACTOR) + "):";
  }

  public void OffsetSimplifiedTotalView(bool detailsExpanded) {
    // The anchored Y switches between two fixed positions depending on whether the details panel
    // is expanded.
    var offsetValue = detailsExpanded ? -150 : -580;
    simplifiedTotalTransform.SetAnchoredPositionY(offsetValue);
  }

  public void RegisterPrestigeIntent() {
    prestigeTaps += 1;
    this.buttonText.text = this.GetButtonMessage();
  }

  public void ResetPrestigeIntent() {
    prestigeTaps = 0;
    this.buttonText.text = this.GetButtonMessage();
  }

  public bool IsPrestigeConfirmed() {
    // This is true on the third tap and stays true for any later taps.
    return prestigeTaps >= TAPS_TO_PRESTIGE;
  }

  public string GetButtonMessage() {
    // Each tap count maps to its own prompt. Counts above three fall to the default "DEPART" text,
    // while IsPrestigeConfirmed still returns true.
    switch(prestigeTaps) {
      case 0:
        return "DEPART";
      case 1:
        return "ARE YOU SURE?";
      case 2:
        return "ABSOLUTELY SURE?";
      case 3:
        return "PRESTIGE IN PROGRESS";
      default:
        return "DEPART";
    }
  }
}
