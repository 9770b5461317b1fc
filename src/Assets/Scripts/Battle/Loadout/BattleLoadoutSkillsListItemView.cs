using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;
using Game.Battle;

/// <summary>
/// Represents a skill in the skills list and displays button for equipping skill.
/// </summary>
public class BattleLoadoutSkillsListItemView : MonoBehaviour
{
    /// <summary>
    /// These names are given to the instantiated children, so each item gets its own copy of each
    /// of the four prefabs.
    /// </summary>
    private const string EQUIP_BUTTON_OBJ_NAME = "EquipButton";
    private const string INFO_BUTTON_OBJ_NAME = "InfoButton";
    private const string TIER_STARS_OBJ_NAME = "TierStars";
    private const string DETAILS_OBJ_NAME = "Details";

    /// <summary>
    /// The equip button prefab to instantiate.
    /// </summary>
    public GameObject equipButtonPrefab;
    /// <summary>
    /// The info button prefab to instantiate.
    /// </summary>
    public GameObject infoButtonPrefab;
    /// <summary>
    /// The tier star prefab to instantiate.
    /// </summary>
    public GameObject tierStarsPrefab;
    /// <summary>
    /// The details prefab to instantiate.
    /// </summary>
    public GameObject detailsPrefab;
    /// <summary>
    /// The background image to color.
    /// </summary>
    public Image bgImage;
    /// <summary>
    /// The skill name text to update.
    /// </summary>
    public Text skillNameText;
    /// <summary>
    /// Container to hold tier stars.
    /// </summary>
    public Transform tierStarsContainer;
    /// <summary>
    /// Container to hold details view.
    /// </summary>
    public Transform detailsContainer;

    /// <summary>
    /// Event to invoke when an item is selected.
    /// </summary>
    private Action<string> onSelect;
    /// <summary>
    /// Event to invoke when request details display.
    /// </summary>
    private Action<BattleLoadoutSkillsListItemView> onDisplayDetails;

    /// <summary>
    /// The skill name for this item.
    /// </summary>
    private string skillName;
    /// <summary>
    /// Button view that equips the skill.
    /// </summary>
    private BattleLoadoutSkillsListItemButtonView equipButtonView;
    /// <summary>
    /// Button view that toggles details view.
    /// </summary>
    private BattleLoadoutSkillsListItemButtonView infoButtonView;
    /// <summary>
    /// Displays stars to display skill tier.
    /// </summary>
    private BattleSkillTierStars tierStars;
    /// <summary>
    /// Displays skill details.
    /// </summary>
    private BattleLoadoutSkillsListItemDetails detailsView;

    /// <summary>
    /// Initializes the skills list item.
    /// </summary>
    /// <param name="skillName">Skill name.</param>
    /// <param name="skillTier">Skill tier.</param>
    /// <param name="effectsDetailsText">Effects details text.</param>
    /// <param name="ammoDetailsText">Ammo details text.</param>
    /// <param name="speedDetailsText">Speed details text.</param>
    /// <param name="onSelect">On select.</param>
    public void Initialize(string skillName, int skillTier, List<string> effectsDetailsText, List<string> ammoDetailsText, List<string> speedDetailsText, Action<string> onSelect, Action<BattleLoadoutSkillsListItemView> onDisplayDetails)
    {
        // Either callback may be null; the handlers below then do nothing.
        this.onSelect = onSelect;
        this.onDisplayDetails = onDisplayDetails;
        this.skillName = skillName;
        // Only the label is upper-cased. OnSelectItem passes the unchanged name to the select
        // callback.
        skillNameText.text = skillName.ToUpper();

        // Create the equip button.
        equipButtonView = equipButtonPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemButtonView>(EQUIP_BUTTON_OBJ_NAME, transform);
        // Both buttons are parented to this item's own transform. The stars and details go into
        // their separate containers.
        equipButtonView.Initialize(OnSelectItem);

        infoButtonView = infoButtonPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemButtonView>(INFO_BUTTON_OBJ_NAME, transform);
        infoButtonView.Initialize(OnDisplayDetails);

        // Create the skill tier view.
        tierStars = tierStarsPrefab.InstantiatePrefab<BattleSkillTierStars>(TIER_STARS_OBJ_NAME, tierStarsContainer);
        tierStars.Initialize(skillTier);

        // The details view starts in whatever active state the prefab has, and AreDetailsDisplayed
        // reads that state directly.
        detailsView = detailsPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemDetails>(DETAILS_OBJ_NAME, detailsContainer);
        detailsView.Initialize(effectsDetailsText, ammoDetailsText, speedDetailsText);
    }

    /// <summary>
    /// Gets a value indicating whether the details are currently displayed.
    /// </summary>
    /// <value><c>true</c> if are details displayed; otherwise, <c>false</c>.</value>
    public bool AreDetailsDisplayed { get { return detailsView.gameObject.activeSelf; } }

    /// <summary>
    /// Collapses the details view.
    /// </summary>
    public void CollapseDetails()
    {
        // The details view's active flag is the only record of whether it is expanded; no separate
        // field is kept.
        detailsView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Displays the expanded details view item.
    /// </summary>
    public void DisplayDetails()
    {
        detailsView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when an item has been selected for equipping.
    /// </summary>
    public void OnSelectItem()
    {
        if (onSelect != null)
        {
            onSelect(skillName);
        }
    }

    /// <summary>
    /// Called when the info button is pressed.
    /// </summary>
    public void OnDisplayDetails()
    {
        if (onDisplayDetails != null)
        {
            // The item passes itself so the list can tell which entry asked and collapse the
            // others.
            onDisplayDetails(this);
        }
    }

    /// <summary>
    /// Sets the color of the item.
    /// </summary>
    /// <param name="bgColor">Background color.</param>
    public void SetColor(Color bgColor)
    {
        // Only valid after Initialize, because the equip button view is created there.
        bgImage.color = bgColor;
        equipButtonView.SetButtonBGColor(bgColor);
    }
}
