using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;
using Game.Battle;

/// <summary>
/// Handles list of all unlocked skills.
/// </summary>
public class BattleLoadoutSkillsListView : MonoBehaviour
{
	/// <summary>
    /// Spacing between each item in to list (in pixels).
    /// </summary>
    private const float SKILL_LIST_ITEM_SPACING = 20f;
    /// <summary>
    /// The amount of space between list items when the list item details are displayed (in pixels).
    /// </summary>
    private const float SKILL_LIST_ITEM_DETAILS_HEIGHT = 240f;
    /// <summary>
    /// The y offset for the list container.
    /// </summary>
    private const float LIST_CONTAINER_OFFSET_Y = 2;

    /// <summary>
    /// The skill list item prefab to instantiate.
    /// </summary>
    public GameObject skillsListItemPrefab;
    /// <summary>
    /// The scroll list's background image.
    /// </summary>
    public Image scrollBgImage;
    /// <summary>
    /// The scroll list's border image.
    /// </summary>
    public Image scrollBorderImage;
    /// <summary>
    /// The skills list's container.
    /// </summary>
    public Transform skillsContainer;
    /// <summary>
    /// The skill list's ScrollRect component.
    /// </summary>
    public ScrollRect scrollRect;

    /// <summary>
    /// Keeps track of all list items in the list.
    /// </summary>
    private List<BattleLoadoutSkillsListItemView> skillListItems;
    /// <summary>
    /// Event to invoke when a loadout item has been selected.
    /// </summary>
    private Action<string> onSelectSkillItem;
    /// <summary>
    /// Keeps track of whether or not any of the skill details are currently shown;
    /// </summary>
    private bool anyDetailsShown;
    /// <summary>
    /// Keeps track of whether a color has been set, and the color override should be applied
    /// when adding new skills.
    /// </summary>
    private bool colorChangeFlag;
    /// <summary>
    /// The override equip button background color.
    /// </summary>
    public Color customButtonBgColor;

    /// <summary>
    /// Initialize the skills list with all player unlocked skills.
    /// </summary>
    /// <param name="player">Player.</param>
    /// <param name="onSelectSkillItem">On select skill item.</param>
    public void Initialize(Player player, Action<string> onSelectSkillItem)
    {
        // Must exist before the loop, since each new item is appended here. AddSkill, SetColor and
        // the resize all read this list, so none of them may run before Initialize.
        skillListItems = new List<BattleLoadoutSkillsListItemView>();
        this.onSelectSkillItem = onSelectSkillItem;

        for (int skillIndex = 0; skillIndex < player.AllSkills.Count; skillIndex++)
        {
            PlayerSkill playerSkill = player.AllSkills[skillIndex];
            // The loop index becomes the item's slot, so items are stacked in the order of
            // player.AllSkills.
            InitializeSkillListItem(playerSkill, skillIndex);
        }

        // The container is sized once, after all items exist, rather than once per item.
        ResizeSkillsContainer();
    }

	/// <summary>
    /// Adds a skill to the list.
    /// </summary>
    /// <param name="playerSkill">Player skill.</param>
    public void AddSkill(PlayerSkill playerSkill)
    {
        // The current count is the index the new item will take, which places it directly under
        // the last one.
        BattleLoadoutSkillsListItemView listItem = InitializeSkillListItem(playerSkill, skillListItems.Count);
        // Items created after SetColor would otherwise keep the prefab color, so the stored
        // override is reapplied.
        if (colorChangeFlag)
        {
            // Color already set, apply override color.
            listItem.SetColor(customButtonBgColor);
        }
        ResizeSkillsContainer();
    }

    /// <summary>
    /// Sets the component's color.
    /// </summary>
    /// <param name="scrollBgColor">Scroll background color.</param>
    /// <param name="scrollBorderColor">Scroll border color.</param>
    /// <param name="enabledButtonColor">Enabled button color.</param>
    public void SetColor(Color scrollBgColor, Color scrollBorderColor, Color enabledButtonColor)
    {
        scrollBgImage.color = scrollBgColor;
        scrollBorderImage.color = scrollBorderColor;

        for (int itemIndex = 0; itemIndex < skillListItems.Count; itemIndex++)
        {
            BattleLoadoutSkillsListItemView listItem = skillListItems[itemIndex];
            listItem.SetColor(enabledButtonColor);
        }

        // Remembered so that skills added later through AddSkill get the same button color.
        customButtonBgColor = enabledButtonColor;
        colorChangeFlag = true;
    }

	/// <summary>
    /// Initializes a skill list item.
    /// </summary>
    /// <returns>The skill list item.</returns>
    /// <param name="playerSkill">Player skill.</param>
    private BattleLoadoutSkillsListItemView InitializeSkillListItem(PlayerSkill playerSkill, int index)
    {
        // Create a new instance of the prefab.
        BattleLoadoutSkillsListItemView loadoutListItem = skillsListItemPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemView>(playerSkill.SkillName, skillsContainer);
        RectTransform itemRectTransform = loadoutListItem.gameObject.GetRectTransform();
        // Positioned before Initialize, using the prefab's rect height. A new item always goes
        // last, so any expanded item sits above it and the new item takes the extra details gap.
        PositionSkillListItem(itemRectTransform, index, anyDetailsShown ? SKILL_LIST_ITEM_DETAILS_HEIGHT : 0);
        loadoutListItem.Initialize(playerSkill.SkillName, playerSkill.Tier, CreateSkillEffectsDetailsText(playerSkill), CreateAmmoDetailsText(playerSkill), CreateSpeedDetailsText(playerSkill), OnSelectSkillItem, OnDisplayDetails);
        skillListItems.Add(loadoutListItem);
        return loadoutListItem;
    }

    /// <summary>
    /// Positions the skill list item.
    /// 
    /// Assumes anchor point is top left.
    /// Assumes pivot point is top left.
    /// </summary>
    /// <param name="listItemRectTransform">List item rect transform.</param>
    /// <param name="index">Index.</param>
    private void PositionSkillListItem(RectTransform listItemRectTransform, int index, float offset = 0)
    {
        // Items stack downward from a top-left anchor, hence the negative y. For a 100 px item at
        // index 3 below an expanded item: -(3 * 120 + 2 + 240) = -602.
        float listItemY = -1 * ((index * (listItemRectTransform.rect.height + SKILL_LIST_ITEM_SPACING)) + LIST_CONTAINER_OFFSET_Y + offset);
        listItemRectTransform.SetAnchoredPositionY(listItemY);
    }

    /// <summary>
    /// Creates the skill effects details text.
    /// </summary>
    /// <returns>The skill details text.</returns>
    /// <param name="playerSkill">Player skill.</param>
    private List<string> CreateSkillEffectsDetailsText(PlayerSkill playerSkill)
    {
        List<string> detailsText = new List<string>();

        StringBuilder effectsText = new StringBuilder();
        for (int effectIndex = 0; effectIndex < playerSkill.SkillData.skillEffects.Count; effectIndex++)
        {
            SkillEffectData effectData = playerSkill.SkillData.skillEffects[effectIndex];
            // The separator goes only between entries, so effects A and B give "A, B". A skill
            // with no effects yields a single empty string.
            effectsText.Append(effectIndex == 0 ? string.Empty : ", ");
            effectsText.Append(effectData.Description);
        }
        // The list always holds exactly one string, however many effects there are.
        detailsText.Add(effectsText.ToString());

        return detailsText;
    }

    /// <summary>
    /// Creates the skill ammo details text.
    /// </summary>
    /// <returns>The skill details text.</returns>
    /// <param name="playerSkill">Player skill.</param>
    private List<string> CreateAmmoDetailsText(PlayerSkill playerSkill)
    {
        List<string> detailsText = new List<string>();

        // Type and cost both depend on UsesAmmoResource, while Max is decided separately by ammo >
        // 0. A skill can therefore show a Max while its type reads None.
        string typeLabel = "Type: " + (playerSkill.SkillData.UsesAmmoResource ? ReferenceDataManager.GetNameForItem(playerSkill.SkillData.ammoResource) : "None");
        string costLabel = "Cost: " + (playerSkill.SkillData.UsesAmmoResource ? playerSkill.SkillData.ammoCostPerUse.ToString() : "None");
        string maxLabel = "Max: " + (playerSkill.SkillData.ammo > 0 ? playerSkill.SkillData.ammo.ToString() : "None");
        detailsText.Add(typeLabel);
        detailsText.Add(costLabel);
        detailsText.Add(maxLabel);

        return detailsText;
    }

    /// <summary>
    /// Creates the skill speed details text.
    /// </summary>
    /// <returns>The skill details text.</returns>
    /// <param name="playerSkill">Player skill.</param>
    private List<string> CreateSpeedDetailsText(PlayerSkill playerSkill)
    {
        List<string> detailsText = new List<string>();

        // Zero or negative times show None. Otherwise the float's default string gets an "s", so
        // 1.5 becomes "1.5s".
        string cooldownLabel = "Cooldown: " + (playerSkill.SkillData.cooldownTime > 0 ? playerSkill.SkillData.cooldownTime + "s" : "None");
        string castingLabel = "Casting: " + (playerSkill.SkillData.castingTime > 0 ? playerSkill.SkillData.castingTime + "s" : "None");
        detailsText.Add(cooldownLabel);
        detailsText.Add(castingLabel);

        return detailsText;
    }

    /// <summary>
    /// Sets the size of the skills container size.
    /// </summary>
    private void ResizeSkillsContainer()
    {
        // With no items there is no height to measure, and the container keeps its current size.
        if (skillListItems.Count > 0)
        {
            RectTransform skillItemTransform = skillListItems[0].gameObject.GetRectTransform();
            RectTransform containerRectTransform = skillsContainer.gameObject.GetRectTransform();

            // The first item's height stands for all items. Five 100 px items give 5 * 120 = 600,
            // plus 240 while any details are open, for 840.
            float height = skillListItems.Count * (skillItemTransform.rect.height + SKILL_LIST_ITEM_SPACING);
            height += (anyDetailsShown ? SKILL_LIST_ITEM_DETAILS_HEIGHT : 0);

            containerRectTransform.SetSizeDelta(containerRectTransform.sizeDelta.x, height);
        }
    }

    /// <summary>
    /// Called when a skill item has been selected for equipping.
    /// </summary>
    /// <param name="skillName">Skill name.</param>
    private void OnSelectSkillItem(string skillName)
    {
        if (onSelectSkillItem != null)
        {
            onSelectSkillItem(skillName);
        }
    }

    /// <summary>
    /// Called when details display has been requested for a list item.
    /// </summary>
    /// <param name="requestingListItem">The requesting list item.</param>
    public void OnDisplayDetails(BattleLoadoutSkillsListItemView requestingListItem)
    {
        // Items are laid out top to bottom in one pass. Each item is placed before its own expand
        // state is decided, so only items after the expanded one get the details offset.
        bool detailsWillBeShown = false;
        for (int index = 0; index < skillListItems.Count; index++)
        {
            BattleLoadoutSkillsListItemView loadoutListItem = skillListItems[index];
            PositionSkillListItem(loadoutListItem.gameObject.GetRectTransform(), index, detailsWillBeShown ? SKILL_LIST_ITEM_DETAILS_HEIGHT : 0);

            // We are currently collapsing the currently expanded details view.
            if (loadoutListItem == requestingListItem && loadoutListItem.AreDetailsDisplayed)
            {
                loadoutListItem.CollapseDetails();
                // Collapsing the open item leaves no details shown, so later items are laid out
                // without the offset.
                anyDetailsShown = false;
            }
            // We are expanding this item's details view.
            else if (loadoutListItem == requestingListItem)
            {
                loadoutListItem.DisplayDetails();
                detailsWillBeShown = true;
                anyDetailsShown = true;

                if (index == skillListItems.Count - 1)
                {
                    // Scroll to the bottom of the list in the case that it was last item in the list.
                    StartCoroutine("ScrollToBottom");
                }
                else
                {
                    // Set the content container to the position of the item clicked.
                    RectTransform skillsContainerRectTransform = skillsContainer.gameObject.GetRectTransform();
                    // Moves the content up by the item's distance from the top, which brings the
                    // clicked item to the top of the view.
                    skillsContainerRectTransform.SetAnchoredPositionY(this.skillListItems[index].gameObject.GetRectTransform().anchoredPosition.y * -1);
                }
            }
            else
            {
                // Only one item may be expanded at a time, so every other item is collapsed.
                loadoutListItem.CollapseDetails();
            }
        }

        // Runs after the loop so that the extra height reflects the final value of
        // anyDetailsShown.
        ResizeSkillsContainer();
    }

    /// <summary>
    /// Coroutine to scroll to bottom of the scroll list.
    /// </summary>
    /// <returns>The to bottom.</returns>
    private IEnumerator ScrollToBottom()
    {
        // Waiting until the end of the frame lets the layout take the new container height before
        // the scroll position is applied. A normalized position of 0 is the bottom.
        yield return new WaitForEndOfFrame();
        scrollRect.verticalNormalizedPosition = 0f;
    }
}
