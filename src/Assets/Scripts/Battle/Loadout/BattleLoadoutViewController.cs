using System;

using UnityEngine;

using Game.Battle;

/// <summary>
/// Battle loadout view controller used for item interactions with battle loadout panel.
/// </summary>
public class BattleLoadoutViewController : MonoBehaviour
{
    /// <summary>
	/// The loadout skill slots view.
	/// </summary>
	public BattleLoadoutSkillSlotsView loadoutSkillSlots;
    /// <summary>
    /// The loadout skills list view.
    /// </summary>
    public BattleLoadoutSkillsListView loadoutSkillsList;
    /// <summary>
    /// The highlight color.
    /// </summary>
    public Color highlightColor;

    /// <summary>
    /// Event to call when a skill should be equipped.
    /// </summary>
    private Action<string, int> equipSkill;
    /// <summary>
    /// Event to call when a skill slot should be cleared.
    /// </summary>
    private Action<int> clearSkillSlot;

    /// <summary>
    /// Keeps track of current selected skill slot index.
    /// </summary>
    private int selectedSlotIndex;

    /// <summary>
    /// Initialize the specified player, resourceCollection, equipSkill and clearSkillSlot.
    /// <para />
    /// Initializes the skills list with all unlocked skills and populates skill slots with what's currently equipped.
    /// </summary>
    /// <param name="player">Player.</param>
    /// <param name="resourceCollection">Resource collection.</param>
    /// <param name="equipSkill">Equip skill.</param>
    /// <param name="clearSkillSlot">Clear skill slot.</param>
    public void Initialize(Player player, ResourceCollection resourceCollection, Action<string, int> equipSkill, Action<int> clearSkillSlot)
    {
        // Either callback may be null. EquipSkill and ClearSkillSlot then skip both the sound and
        // the call.
        this.equipSkill = equipSkill;
        this.clearSkillSlot = clearSkillSlot;

        // Initialize skill slots with what's currently equipped.
        this.loadoutSkillSlots.Initialize(player, resourceCollection, selectedSlotIndex, highlightColor, OnSelectSkill, ClearSkillSlot);
        // Initialize the skills list with all unlocked skills.
        this.loadoutSkillsList.Initialize(player, EquipSkill);
    }

    /// <summary>
    /// Updates all views with details changes and refreshes to latest data set.
    /// </summary>
    /// <param name="player">Player.</param>
    /// <param name="resourceCollection">Resource collection.</param>
    public void UpdateViews(Player player, ResourceCollection resourceCollection)
    {
        // Only the slots are refreshed here; the skills list changes only through AddSkill.
        loadoutSkillSlots.UpdateView(player, resourceCollection, selectedSlotIndex);
    }

	/// <summary>
    /// Adds a skill to the loadout list.
    /// </summary>
    /// <param name="playerSkill">Player skill.</param>
    public void AddSkill(PlayerSkill playerSkill)
    {
        loadoutSkillsList.AddSkill(playerSkill);
    }

	/// <summary>
    /// Refreshes the slots lock status.
    /// </summary>
    /// <param name="player">Player.</param>
    public void RefreshSlotsLockStatus(Player player)
    {
		loadoutSkillSlots.RefreshSlotsLockStatus(player);
    }

    /// <summary>
    /// Sets component view's color.
    /// </summary>
    /// <param name="skillListScrollBgColor">Background color.</param>
    public void SetColor(Color skillListScrollBgColor, Color skillListScrollBorderColor, Color enabledButtonColor)
    {
        // The same button color goes to both the list and the slots so that they match.
        loadoutSkillsList.SetColor(skillListScrollBgColor, skillListScrollBorderColor, enabledButtonColor);
        loadoutSkillSlots.SetColor(enabledButtonColor);
    }

    /// <summary>
    /// Equips the skill.
    /// </summary>
    /// <param name="skillName">Skill name.</param>
    private void EquipSkill(string skillName)
    {
        if (equipSkill != null)
        {
            // The sound plays only when an equip callback exists.
            AudioController.PlayAndDestroy("Equip", .05f, .3f);
            // Equips into whichever slot was last selected. Before any selection that is slot 0,
            // the field's default value.
            equipSkill(skillName, selectedSlotIndex);
        }
    }

    /// <summary>
    /// Called when a skill slot has been selected.
    /// </summary>
    /// <param name="slotIndex">Slot index.</param>
    private void OnSelectSkill(int slotIndex)
    {
        // Only records the slot; nothing is equipped until a skill is picked from the list.
        this.selectedSlotIndex = slotIndex;
    }

    /// <summary>
    /// Clears the skill slot.
    /// </summary>
    /// <param name="slotIndex">Slot index.</param>
    private void ClearSkillSlot(int slotIndex)
    {
        if (clearSkillSlot != null)
        {
            AudioController.PlayAndDestroy("WorkerRemove", .05f, .3f);
            clearSkillSlot(slotIndex);
        }
    }
}
