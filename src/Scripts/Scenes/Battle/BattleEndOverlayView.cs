/*
 * Plays a one-shot end-of-battle overlay. StartAnimation shows the overlay image and drives the
 * material's _MosaicDivisionFactor from its maximum down along animationCurve. Update advances the
 * timer each frame, hands control back through the stored callback once past 80% of the duration,
 * and hides the overlay when the duration is over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
 
public class BattleEndOverlayView : MonoBehaviour
{
  private const float MAX_DIVISION_FACTOR = 300f;

  public Image overlayImage;
  public AnimationCurve animationCurve;
  public float animationDuration;

  private float animationTimer = 0f;
  private bool isAnimating = false;
  private Action onAnimationComplete;

  public void StartAnimation(Action onAnimationComplete) {
    this.onAnimationComplete = onAnimationComplete;

    AudioController.PlayAndDestroy("BattleEnd", 0.01f, 1f);

    // set values initially
    SetDivisionFactor(MAX_DIVISION_FACTOR);

    this.overlayImage.gameObject.SetActive(true);
    isAnimating = true;
  }

  void OnAnimationComplete() {
    if (this.onAnimationComplete != null) {
      this.onAnimationComplete();
      // Cleared after the call, so the callback runs once per StartAnimation even though the 0.8
      // check stays true on later frames.
      this.onAnimationComplete = null;
    }
  }

  void Awake() {
    this.overlayImage.gameObject.SetActive(false);
  }

  void Update() {
    // Computed from the timer before this frame's increment, so each check below trails by one
    // frame.
    var animationPercent = animationTimer / animationDuration;
    if (isAnimating) {
      animationTimer += Time.deltaTime;

      var curveValue = this.animationCurve.Evaluate(animationPercent);
      // A curve value of 0 gives the full 300 and a value of 1 gives 0. Curve values are used as
      // authored, with no clamping.
      var mosaicMaterialDivisionFactor = (1 - curveValue) * MAX_DIVISION_FACTOR;
      SetDivisionFactor(mosaicMaterialDivisionFactor);
    }

    // Trigger the onAnimationComplete callback to show rewards and then wait awhile to let the screen 
    // unpixilate.
    if (animationPercent > 0.8) {
      OnAnimationComplete();
    }

    // end animation
    if (animationTimer> animationDuration) {
      isAnimating = false;
      animationTimer = 0;
      this.overlayImage.gameObject.SetActive(false);
    }
  }

  void OnDestroy() {
    // Leaves the material at the same starting factor that StartAnimation sets when this object is
    // destroyed.
    SetDivisionFactor(MAX_DIVISION_FACTOR);
  }

  void SetDivisionFactor(float divisionFactor) {
    this.overlayImage.material.SetFloat("_MosaicDivisionFactor", divisionFactor);
  }
}
