/*
 * Shows an overlay that announces the next opponent, with a "BOSS" or "VS" header above the
 * upper-cased name, for transitionDuration seconds of scaled time. It then hides the overlay and
 * runs the completion callback once. StartTransition arms it and Update counts the time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game.Battle;

public class BattleTransitionOverlayView : MonoBehaviour
{
  private const string OPPONENT_HEADER = "VS";
  private const string BOSS_HEADER = "BOSS";

  public GameObject overlay;
  public Text headerText;
  public Text opponentNameText;
  public float transitionDuration = 1.5f;

  private float transitionTimer = 0f;
  private bool isTransitioning = false;
  private Action onTransitionComplete;

  public void StartTransition(QueuedBattleOpponent nextOpponent, Action onTransitionComplete) {
    this.onTransitionComplete = onTransitionComplete;

    headerText.text = nextOpponent.IsBoss ? BOSS_HEADER : OPPONENT_HEADER;
    opponentNameText.text = nextOpponent.Data.displayName.ToUpper();

    this.overlay.SetActive(true);
    // Restarting mid-transition resets the timer and replaces the callback, so the earlier
    // callback never runs.
    transitionTimer = 0f;
    isTransitioning = true;
  }

  void Awake() {
    this.overlay.SetActive(false);
  }

  void Update() {
    if (!isTransitioning) {
      return;
    }

    transitionTimer += Time.deltaTime;
    if (transitionTimer >= transitionDuration) {
      isTransitioning = false;
      this.overlay.SetActive(false);
      OnTransitionComplete();
    }
  }

  void OnTransitionComplete() {
    if (this.onTransitionComplete != null) {
      // The field is cleared before the call so that a StartTransition made inside the callback
      // keeps its new callback.
      Action onComplete = this.onTransitionComplete;
      this.onTransitionComplete = null;
      onComplete();
    }
  }
}
