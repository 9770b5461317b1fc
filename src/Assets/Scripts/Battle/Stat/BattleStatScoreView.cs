/*
 * Shows a titled score. Initialize writes the score as passed, while UpdateView rounds it to two
 * decimals, turning 3.14159 into "3.14".
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleStatScoreView : MonoBehaviour {
  public Text titleText;
  public Text scoreText;

  public Image innerBgImage;

  public void Initialize(string title, float score) {
    titleText.text = title;
    scoreText.text = score.ToString();
  }

  public void UpdateView(float score) {
    scoreText.text = System.Math.Round(score, 2).ToString();
  }

  public void SetColor(Color bgColor) {
    innerBgImage.color = bgColor;
  }
}
