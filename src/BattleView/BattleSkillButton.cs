/*
 * Shows one battle skill as a clickable button with its upper-cased name, an ammo count and two
 * fill timers, one for cooldown and one for casting. Initialize must run first: it stores the
 * click callback, shows or hides each timer and sizes it from the resource's max. UpdateView is
 * then called repeatedly with fresh statuses, and each timer is redrawn only when its status GUID
 * differs from the one remembered in lastCooldownStatusId or lastCastingStatusId. OnClick asks the
 * callback whether the skill was used and plays an accept or a reject sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Game.Battle;

public class BattleSkillButton : MonoBehaviour {
  const BattleFillTimer.TimerPreset COOLDOWN_TIMER_PRESET = BattleFillTimer.TimerPreset.Clock;
  const BattleFillTimer.TimerPreset CASTING_TIMER_PRESET  = BattleFillTimer.TimerPreset.BottomHorizontal;

  static Color CASTING_TINT     = Color.white;
  static Color INTERRUPTED_TINT = Color.red;

  public Text skillName;
  public Text ammoQuantity;
  public BattleFillTimer cooldownTimer;
  public BattleFillTimer castingTimer;

  Func<BattleSkillButton, bool> useSkill;

  string lastCooldownStatusId;
  string lastCastingStatusId;

  public void Initialize(BattleSkill battleSkill, Func<BattleSkillButton, bool> useSkill) {
    this.useSkill = useSkill;
    skillName.text = battleSkill.SkillName.ToUpper();

    InitializeTimer(cooldownTimer, battleSkill.Cooldown, COOLDOWN_TIMER_PRESET);
    InitializeTimer(castingTimer, battleSkill.CastingTime, CASTING_TIMER_PRESET);
    UpdateAmmo(battleSkill.Ammo);
  }

  public void UpdateView(BattleResourceStatus cooldown,
                         BattleResourceStatus castingTime,
                         BattleResourceStatus ammo,
                         bool interrupted) {
    UpdateTimer(cooldownTimer, cooldown, ref lastCooldownStatusId);
    UpdateTimer(castingTimer, castingTime, ref lastCastingStatusId);
    // The tint is set only while casting is enabled, because a disabled casting timer stays
    // hidden.
    if (!castingTime.disabled)
      castingTimer.SetTint(interrupted ? INTERRUPTED_TINT : CASTING_TINT);
    UpdateAmmo(ammo);
  }

  public void OnClick() {
    // With no callback stored yet, a click always plays the reject sound.
    if (useSkill != null && useSkill(this))
      AudioController.PlayAndDestroy("ClickSound", 0.2f);
    else
      AudioController.PlayAndDestroy("RejectWorker", 0f, 0.3f);
  }

  void InitializeTimer(BattleFillTimer timer,
                       BattleResourceStatus resourceStatus,
                       BattleFillTimer.TimerPreset preset) {
    // A disabled resource hides its timer and leaves it uninitialized; UpdateTimer then skips it
    // on every update.
    timer.gameObject.SetActive(!resourceStatus.disabled);
    if (!resourceStatus.disabled)
      timer.Initialize(resourceStatus.max, preset);
  }

  void UpdateTimer(BattleFillTimer timer,
                   BattleResourceStatus resourceStatus,
                   ref string lastStatusId) {
    // An unchanged GUID means the timer already shows this status, so no redraw is done.
    if (resourceStatus.disabled || resourceStatus.GUID == lastStatusId) return;

    lastStatusId = resourceStatus.GUID;
    timer.UpdateView(GetRemainingTime(resourceStatus));
  }

  float GetRemainingTime(BattleResourceStatus resourceStatus) {
    // Remaining time is max minus current, so max 5 and current 2 gives 3; a current of 0 or below
    // gives 0.
    return resourceStatus.current > 0 ? resourceStatus.max - resourceStatus.current : 0f;
  }

  void UpdateAmmo(BattleResourceStatus ammo) {
    ammoQuantity.gameObject.SetActive(!ammo.disabled);
    // Text reads current/max, for example "3/10", and is written even while the label is hidden.
    ammoQuantity.text = ammo.current + "/" + ammo.max;
  }
}
