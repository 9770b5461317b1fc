/*
 * Builds the grid of loadout slots through the shared skills collection base, which supplies the
 * buttons list and button creation, with three slots per row. Initialize makes one slot per
 * equipped skill, applies each slot's lock status, and selects the starting slot, which highlights
 * it and reports it through the select callback. UpdateView refreshes names, stars and ammo from a
 * fresh ammo pool. The selection text shows the slot number in the highlight colour.
 */
using Game.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BattleLoadoutSkillSlotsView : BattleSkillsCollectionView<BattleLoadoutSkillSlotView, Game.Battle.PlayerSkill>
{
  private const int SKILLS_PER_ROW = 3;
  private const float ROW_SPACING = 20f;
  private const string LOADOUT_SKILL_SLOT_OBJ_NAME = "Loadout Skill Slot";

  public GameObject loadoutSkillSlotPrefab;
  public Transform slotContainer;
  public Text selectedSlotText;

  System.Action<int> onSelectSkill;
  System.Action<int> onDoubleTapSkill;
  Color highlightColor;

  protected override int SkillsPerRow
  {
    get
    {
      return SKILLS_PER_ROW;
    }
  }

  protected override float RowSpacing
  {
    get
    {
      return ROW_SPACING;
    }
  }

  protected override string ButtonObjName
  {
    get
    {
      return LOADOUT_SKILL_SLOT_OBJ_NAME;
    }
  }

  protected override GameObject ButtonPrefab
  {
    get
    {
      return loadoutSkillSlotPrefab;
    }
  }

  public void Initialize(Game.Battle.Player player, ResourceCollection resourceCollection, int selectedSlotIndex, Color highlightColor, System.Action<int> onSelectSkill, System.Action<int> onDoubleTapSkill)
  {
    // Base initialization runs before any slot is created.
    Initialize();
    this.onSelectSkill = onSelectSkill;
    this.onDoubleTapSkill = onDoubleTapSkill;
    // highlightColor must be set before SetSelectedSlotText and OnSelectSkill read it below.
    this.highlightColor = highlightColor;

    for (int i = 0; i < player.EquippedSkills.Length; i++)
    {
      var skill = player.EquippedSkills[i];
      // buttons[i] on the next line has to be the slot just made for index i, so buttons must line
      // up with EquippedSkills.
      InitializeButton(InitializeLoadoutSlot, skill, slotContainer, i);
      buttons[i].SetLockedStatus(player.IsSlotUnlocked(i));
    }

    SetSelectedSlotText(selectedSlotIndex);

    // Going through OnSelectSkill both highlights the starting slot and calls the caller's select
    // callback once during setup.
    OnSelectSkill(selectedSlotIndex);
  }

  public void UpdateView(Game.Battle.Player player, ResourceCollection resourceCollection, int selectedSlotIndex)
  {
    // A new pool is built on each update, and AmmoPerSkill is read by slot index, one value per
    // equipped skill.
    Game.Battle.BattlePlayerAmmoPool resourcePool = new Game.Battle.BattlePlayerAmmoPool(player, resourceCollection, false);
    var usableAmmo = resourcePool.AmmoPerSkill;
    for (int i = 0; i < player.EquippedSkills.Length; i++)
    {
      var skill = player.EquippedSkills[i];
      var button = buttons[i];
      button.UpdateView(GetTextForSkill(skill), skill, usableAmmo[i]);
    }

    SetSelectedSlotText(selectedSlotIndex);
  }
  public void RefreshSlotsLockStatus(Game.Battle.Player player){
    for (int i = 0; i < player.EquippedSkills.Length; i++)
    {
      buttons[i].SetLockedStatus(player.IsSlotUnlocked(i));
    }
  }
  public void SetColor(Color buttonBgColor){
    for(int i =0; i < buttons.Count;i++){
       buttons[i].SetBgColor(buttonBgColor);
    }
  }
  void InitializeLoadoutSlot(BattleLoadoutSkillSlotView loadoutSkillView, Game.Battle.PlayerSkill playerSkill, int index)
  {
    string text = GetTextForSkill(playerSkill);
    loadoutSkillView.Initialize(text, playerSkill, index, OnSelectSkill, OnDoubleTapSkill);
  }

  void SetSelectedSlotText(int selectedSlotIndex)
  {
    // Indices are zero-based, so index 0 reads "Slot 1 Selected".
    selectedSlotText.text = "Slot " + (selectedSlotIndex + 1) + " Selected";
    selectedSlotText.color = highlightColor;
  }

  string GetTextForSkill(Game.Battle.PlayerSkill playerSkill)
  {
    // Empty slots show "+".
    return playerSkill == null ? "+" : playerSkill.SkillName;
  }

  void OnSelectSkill(int slotIndex)
  {
    if (onSelectSkill != null)
    {
      onSelectSkill(slotIndex);
    }

    // Only the tapped index gets the highlight colour; every other slot returns to the default
    // border.
    for (int i = 0; i < buttons.Count; i++)
    {
      var loadoutSkillView = buttons[i];
      loadoutSkillView.SetHighlight(i == slotIndex, highlightColor);
    }
  }

  void OnDoubleTapSkill(int slotIndex){
    if(onDoubleTapSkill != null){
      onDoubleTapSkill(slotIndex);
    }
  }
}
