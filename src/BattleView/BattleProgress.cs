/*
 * Drives a horizontal fill bar by scaling its image's x to current over max, clamped to 0..1, with
 * a label, a shake trigger and a short colour flash. TriggerColorFlash shows the flash colour at
 * once, and Update blends it back to the stored fill colour over 0.3 s. During a flash,
 * SetFillColor only stores its colour, and the blend ends on that colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleProgress : MonoBehaviour {
  const float COLOR_FLASH_DURATION = 0.3f;
  const string SHAKE_TRIGGER = "Shake";

  public Image fillImage;
  public Text label;
  public Animator animator;
  public Color defaultFillColor = Color.white;

  Color fillColor;
  Color flashColor;
  float flashTimer;

  public void Initialize(float current, float max) {
    gameObject.SetActive(true);
    flashTimer = 0f;
    SetFillColor(defaultFillColor);
    UpdateProgress(current, max);
  }

  public void UpdateProgress(float current, float max) {
    // A max of zero or less gives an empty bar; otherwise 150 of 100 clamps to full and -5 to
    // empty.
    float fillPercent = max > 0 ? Mathf.Min(Mathf.Max(current / max, 0f), 1f) : 0f;
    fillImage.transform.localScale = new Vector2(fillPercent, 1f);
  }

  public void Disable() {
    gameObject.SetActive(false);
  }

  public void SetFillColor(Color color) {
    fillColor = color;
    if (flashTimer <= 0f) fillImage.color = color;
  }

  public void ResetFillColor() {
    SetFillColor(defaultFillColor);
  }

  public void SetLabelText(string text) {
    label.text = text;
  }

  public void TriggerColorFlash(Color color) {
    flashColor = color;
    flashTimer = COLOR_FLASH_DURATION;
    fillImage.color = color;
  }

  public void TriggerShakeAnimation() {
    animator.SetTrigger(SHAKE_TRIGGER);
  }

  void Update() {
    if (flashTimer > 0f) {
      flashTimer -= Time.deltaTime;
      // t runs from 1 down to 0 as the timer expires, so the colour moves from the flash colour to
      // the fill colour: with 0.15 s left, t = 0.5 gives an even mix.
      float t = Mathf.Max(flashTimer, 0f) / COLOR_FLASH_DURATION;
      fillImage.color = Color.Lerp(fillColor, flashColor, t);
    }
  }
}
