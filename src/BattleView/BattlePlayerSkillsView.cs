/*
 * Builds and refreshes the skill buttons of a human-controlled battle player and turns a button
 * press into that player's UseSkill call by slot index. Initialize must run before UpdateView or
 * any press, because it fills buttons and stores the useSkill delegate.
 */
using Game.Battle;
using System;
using UnityEngine;

public class BattlePlayerSkillsView : BattleSkillsCollectionView<BattleSkillButton, BattleSkill> {
  const int SKILLS_PER_ROW = 3;
  const float ROW_SPACING = 20.0f;
  const string SKILL_BUTTON_OBJ_NAME = "Skill Button";

  public GameObject skillButtonPrefab;

  Func<int, bool> useSkill;

  public BattlePlayerSkillsView() {
  }

  protected override int SkillsPerRow {
    get { return SKILLS_PER_ROW; }
  }

  protected override float RowSpacing {
    get { return ROW_SPACING; }
  }

  protected override string ButtonObjName {
    get { return SKILL_BUTTON_OBJ_NAME; }
  }

  protected override GameObject ButtonPrefab {
    get { return skillButtonPrefab; }
  }
  
  /// <summary>
  /// Buttons are created only for a non-AI player, so an AI player gets none.
  /// </summary>
  public void Initialize(BattlePlayer player) {
    Initialize();
    useSkill = player.UseSkill;
    if (!player.AI) {
      for (int i = 0; i < player.SkillsTotal; i++) {
        var battleSkill = player.GetSkill(i);
        // An empty slot still adds a null entry so that each button's position in buttons equals
        // its skill index, which UpdateView and UseSkill both rely on.
        if (battleSkill == null) 
          buttons.Add(null);
        else
          InitializeButton(InitializeSkillButton,
                           battleSkill,
                           transform,
                           index: i);
      }
    }
  }    

  public void UpdateView(BattlePlayer player) {
    for (int i = 0; i < buttons.Count; i++) {
      var button = buttons[i];
      var skill  = player.GetSkill(i);
      // A null skill lines up with the null placeholder added in Initialize, so skipping it also
      // avoids calling UpdateView on a null button.
      if (skill == null) continue;

      button.UpdateView(skill.Cooldown,
                        skill.CastingTime,
                        skill.Ammo,
                        skill.Interrupted);
    }
  }

  void InitializeSkillButton(BattleSkillButton battleSkillButton,
                             BattleSkill battleSkill,
                             int index) {
    battleSkillButton.Initialize(battleSkill, 
                                 UseSkill);
  }

  /// <summary>
  /// Recovers the slot from the button's position in the list, e.g. the third button gives index 2,
  /// and returns whatever the player's UseSkill reports for it.
  /// </summary>
  bool UseSkill(BattleSkillButton battleSkillButton) {
    return useSkill(buttons.IndexOf(battleSkillButton));
  }
} 
