/*
 * Shows one battle participant's health and shield bars, plus skill buttons for the player or an
 * action timer and name for an AI opponent, and plays sounds and bar effects on changes.
 * Initialize sets everything up once. After that, UpdateView redraws a bar only when its status
 * GUID differs from the last one seen, and picks the effect from the last health or shield change.
 * A small state field tracks an opponent's interrupt so its shake and sound play once per
 * interrupt.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Game.Battle;

public class BattlePlayerView : MonoBehaviour {
  const string INTERRUPT_TEXT = "INTERRUPTED!";

  static Color HEALTH_DAMAGE_FLASH_COLOR = Color.red;
  static Color SHIELD_DAMAGE_FLASH_COLOR = new Color(0.8196078f,
                                                     0.0f,
                                                     1.0f);
  static Color INTERRUPT_FILL_COLOR      = Color.red;
  static Color HEAL_FLASH_COLOR          = Color.green;

  public Text name;
  public BattleProgress health; 
  public BattleProgress shield;
  public BattleProgress actionTime;
  public BattlePlayerSkillsView skills;

  /// <summary>
  /// Last GUID seen for each bar, compared in DidResourceStatusChange so that an unchanged status
  /// is neither redrawn nor animated again.
  /// </summary>
  string lastHealthStatusId;
  string lastShieldStatusId;
  string lastActionTimeStatusId;

  /// <summary>
  /// Goes from NoRender to PreRender when an interrupt is seen, from PreRender to PostRender once
  /// the interrupt animation has played, and back to NoRender when the opponent is no longer
  /// interrupted.
  /// </summary>
  BattleResourceChangeRenderState interruptTriggerState;

  bool isAI;

  public BattlePlayerView() {
  }

  public void Initialize(IBattlePlayer player, string playerName) {
    InitializeGameObject(playerName);

    if (!player.AI) InitializePlayerView(player as BattlePlayer);
    else {
      InitializeOpponentView(player as BattleOpponent, playerName);
      // The Animate methods read isAI to choose between the AI and the player sound.
      isAI = true;
    }
  }

  public void UpdateView(IBattlePlayer player) {
    if (!player.AI) UpdatePlayerView(player as BattlePlayer);
    else UpdateOpponentView(player as BattleOpponent);
  }

  /// <summary>
  /// Sets the health bar straight from current values without checking or storing
  /// lastHealthStatusId, so no effect plays here.
  /// </summary>
  public void LastUpdate(IBattlePlayer player) {
    health.UpdateProgress(current: player.Health.current, max: player.Health.max);
  }

  void InitializePlayerView(BattlePlayer player) {
    InitializeHealthBars(player);
    skills.Initialize(player);
  }

  void InitializeOpponentView(BattleOpponent opponent, string playerName) {
    InitializeHealthBars(opponent);
    actionTime.Initialize(current: opponent.ActionTimer.current, 
                          max: opponent.ActionTimer.max);
    name.text = playerName;
  }

  void InitializeGameObject(string playerName) {
    gameObject.SetActive(true);
    gameObject.name = playerName;
  }

  void InitializeHealthBars(IBattlePlayer player) {
    health.Initialize(current: player.Health.current, 
                      max: player.Health.max);
    
    // A disabled shield is hidden here and also skipped in UpdateHealthBars, so that bar is never
    // updated for this player.
    if (!player.Shield.disabled)
      shield.Initialize(current: player.Shield.current, 
                        max: player.Shield.max);
    else
      shield.Disable();
  }

  void UpdateProgressBar(BattleProgress progress,
                         BattleResourceStatus resourceStatus,
                         ref string lastStatusId,
                         Action<BattleProgress> animationFn = null) {
    // Value and effect are applied together only on a new GUID, so an effect runs once per status
    // change rather than on every update.
    if (DidResourceStatusChange(resourceStatus, lastStatusId)) {
      UpdateStatusId(resourceStatus, ref lastStatusId);
      progress.UpdateProgress(current: resourceStatus.current, max: resourceStatus.max);
      if (animationFn != null) animationFn(progress);
    }
  }

  void UpdatePlayerView(BattlePlayer player) {
    UpdateHealthBars(player);
    skills.UpdateView(player);
  }

  void UpdateOpponentView(BattleOpponent opponent) {
    UpdateHealthBars(opponent);
    UpdateInterruptBar(opponent);
  }

  void UpdateHealthBars(IBattlePlayer player) {
    UpdateProgressBar(progress: health,
                      resourceStatus: player.Health,
                      lastStatusId: ref lastHealthStatusId,
                      animationFn: GetSkillAnimationFn(player.LastHealthChange));

    if (!player.Shield.disabled)
      UpdateProgressBar(progress: shield,
                        resourceStatus: player.Shield,
                        lastStatusId: ref lastShieldStatusId,
                        animationFn: GetSkillAnimationFn(player.LastShieldChange, isShield: true));
  }

  void UpdateInterruptBar(BattleOpponent opponent) {
    // The label and fill colour are set on every update whatever the GUID, so the interrupt text
    // stays shown for as long as WasInterrupted holds.
    if (opponent.WasInterrupted) {
      QueueInterruptAnimation();
      actionTime.SetFillColor(INTERRUPT_FILL_COLOR);
      actionTime.SetLabelText(GetInterruptText(opponent.CurrentAction));
    }
    else {
      ClearInterruptAnimation();
      actionTime.ResetFillColor();
      actionTime.SetLabelText(opponent.CurrentAction);
    }

    // The interrupt animation is passed only while the state is PreRender; if the timer's GUID
    // doesn't change in this update, the animation stays queued and plays on a later change.
    UpdateProgressBar(progress: actionTime,
                      resourceStatus: opponent.ActionTimer,
                      lastStatusId: ref lastActionTimeStatusId,
                      animationFn: GetInterruptAnimationFn());
  }

  bool DidResourceStatusChange(BattleResourceStatus resourceStatus,
                               string cachedStatusId) {
    return resourceStatus.GUID != cachedStatusId;
  }


  void UpdateStatusId(BattleResourceStatus resourceStatus,
                      ref string lastStatusId) {
    lastStatusId = resourceStatus.GUID;
  }

  void QueueInterruptAnimation() {
    // Example: the first interrupted update moves NoRender to PreRender; once AnimateInterrupt
    // sets PostRender, later interrupted updates leave it there, so the animation does not repeat
    // until ClearInterruptAnimation resets the state.
    if (interruptTriggerState != BattleResourceChangeRenderState.PostRender)
      interruptTriggerState = BattleResourceChangeRenderState.PreRender;
  }

  void CompleteInterruptAnimation() {
    if (interruptTriggerState == BattleResourceChangeRenderState.PreRender)
      interruptTriggerState = BattleResourceChangeRenderState.PostRender;
  }

  void ClearInterruptAnimation() {
    interruptTriggerState = BattleResourceChangeRenderState.NoRender;
  }

  string GetInterruptText(string actionName) {
    return actionName + " " + INTERRUPT_TEXT;
  }

  Action<BattleProgress> GetSkillAnimationFn(BattleHealthChange healthChange,
                                             bool isShield = false) {
    // Any other change value yields null, so the bar is redrawn without sound or flash.
    if (healthChange == BattleHealthChange.Healed)
      return GetSkillHealAnimationFn();
    else if (healthChange == BattleHealthChange.Damaged)
      return GetSkillDamageAnimationFn(isShield);

    return null;
  }

  Action<BattleProgress> GetInterruptAnimationFn() {
    if (interruptTriggerState == BattleResourceChangeRenderState.PreRender)
      return AnimateInterrupt;
    return null;
  }

  Action<BattleProgress> GetSkillDamageAnimationFn(bool isShield) {
    if (isShield)
      return AnimateShieldDamage;

    return AnimateHealthDamage;
  }
  Action<BattleProgress> GetSkillHealAnimationFn() {
    return AnimateHeal;
  }

  void AnimateHealthDamage(BattleProgress progress) { 
    if (isAI)
      AudioController.PlayAndDestroy("AIHealthDamage", 0.1f, 0.8f);
    else
      AudioController.PlayAndDestroy("PlayerHealthDamage", 0.1f, 0.5f);
    progress.TriggerShakeAnimation();
    progress.TriggerColorFlash(color: HEALTH_DAMAGE_FLASH_COLOR);
  }

  void AnimateShieldDamage(BattleProgress progress) { 
    if (isAI)
      AudioController.PlayAndDestroy("AIShieldDamage", 0.1f, 0.8f);
    else
      AudioController.PlayAndDestroy("PlayerShieldDamage", 0.1f, 0.8f);
    progress.TriggerShakeAnimation();
    progress.TriggerColorFlash(color: SHIELD_DAMAGE_FLASH_COLOR);
  }

  void AnimateHeal(BattleProgress progress) {
    if (isAI)
      AudioController.PlayAndDestroy("EnemyHeal", 0.2f, 0.5f);
    else
      AudioController.PlayAndDestroy("Heal", 0.2f, 0.5f);
    progress.TriggerColorFlash(color: HEAL_FLASH_COLOR);
  }

  void AnimateInterrupt(BattleProgress progress) { 
    AudioController.PlayAndDestroy("Interrupt", 0.1f, 0.5f);
    progress.TriggerShakeAnimation();
    // Marks the queued interrupt as played, so GetInterruptAnimationFn stops returning this
    // method.
    CompleteInterruptAnimation();
  }
} 
