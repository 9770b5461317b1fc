/*
 * Shows a stat's name in upper case and its level. The level is shown one higher than the value
 * passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleStatHeaderView : MonoBehaviour {
  private const string BASE_STAT_LEVEL_TEXT = "Level";

  public Text statNameText;
  public Text statLevelText;

  public void Initialize(string statName, int statLevel) {
    statNameText.text = statName.ToUpper();
    statLevelText.text = CreateLevelText(statLevel);
  }

  public void UpdateView(int statLevel) {
    statLevelText.text = CreateLevelText(statLevel);
  }

  public void SetColors(Color nameColor, Color levelColor) {
    statNameText.color = nameColor;
    statLevelText.color = levelColor;
  }

  private string CreateLevelText(int statLevel) {
    // Levels are shown counting from 1, so a stat at level 0 reads "Level 1".
    return "Level " + (statLevel + 1);
  }
}
