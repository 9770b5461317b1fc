/*
 * Shows one loadout slot: the skill name, tier stars, ammo cost per use and remaining ammo, plus a
 * locked state that hides the name and stars behind a lock icon. Taps call the select callback
 * with the slot index, and two accepted taps close enough together also call the double-tap
 * callback. Update runs the timer that expires pending taps. Initialize creates the tier stars, so
 * it must run before UpdateView, SetLockedStatus or the star helpers.
 */
using Game.Battle;
using Game.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BattleLoadoutSkillSlotView : MonoBehaviour
{
  static Color INSUFFICIENT_AMMO_COLOR = Color.red;
  static Color DEFAULT_AMMO_COLOR = Color.black;
  static Color DEFAULT_BORDER_COLOR = new Color(101f / 255f, 101f / 255f, 101f / 255f);
  static Color LOCKED_BG_COLOR = new Color(50f / 255f, 50f / 255f, 50f / 255f);

  private const string TIER_STARS_OBJ_NAME = "TierStars";
  /// <summary>
  /// Seconds allowed between taps for them to count toward a double tap.
  /// </summary>
  private const float QUICK_TAP_THRESHOLD = .2F;
  private const int QUICK_TAP_QUANTITY = 2;

  public Text skillNameText;
  public Text ammoTypeText;
  public Text ammoQuantityText;
  public Transform tierStarsContainer;
  public Image borderImage;
  public Image bgImage;
  public Image lockIcon;

  public GameObject tierStarsPrefab;
  public Color defaultBgColor = Color.white;

  System.Action<int> onSelect;
  System.Action<int> onDoubleTap;
  int slotIndex;
  bool locked;

  BattleSkillTierStars tierStars;
  /// <summary>
  /// Taps since the last reset; doubleTapTimer only advances while this is above zero.
  /// </summary>
  int successiveTaps = 0;
  float doubleTapTimer = 0;

  private void Update()
  {
    if (successiveTaps > 0)
    {
      doubleTapTimer += Time.deltaTime;
    }

    // The count resets once 0.2 s pass after the first tap. A tap at 0 s and another at 0.15 s
    // make a double tap, while a second tap at 0.25 s starts a new count.
    if (doubleTapTimer >= QUICK_TAP_THRESHOLD)
    {
      successiveTaps = 0;
      doubleTapTimer = 0;
    }
  }

  public void Initialize(string skillName, Game.Battle.PlayerSkill skill,
    int slotIndex,
    System.Action<int> onSelect, System.Action<int> onDoubleTap)
  {
    this.onSelect = onSelect;
    this.onDoubleTap = onDoubleTap;
    this.slotIndex = slotIndex;

    int tier = skill != null ? skill.Tier : 0;
    InitializeTierStars(tier);
    skillNameText.text = skillName.ToUpper();
    SetAmmoResource(skill);
    // Ammo available is passed as zero here; real amounts arrive through UpdateView.
    SetAmmoQuantity(skill, 0f);

    // locked still holds its field value here, which is false on a fresh instance, so the slot
    // starts out shown as unlocked; the owning slots view applies the real status right after.
    SetLockedStatus(!locked);
    SetStarVisibility(skill);
  }

  public void UpdateView(string skillName, Game.Battle.PlayerSkill skill, float ammoAvailable)
  {
    skillNameText.text = skillName.ToUpper();
    int tier = skill != null ? skill.Tier : 0;
    // Reuses the tier stars created in Initialize instead of recreating them.
    tierStars.SetFilledInStars(tier);

    SetAmmoResource(skill);
    SetAmmoQuantity(skill, ammoAvailable);
    SetStarVisibility(skill);
  }

  public void SetHighlight(bool enabled, Color highlightColor)
  {
    borderImage.color = enabled ? highlightColor : DEFAULT_BORDER_COLOR;
  }

  public void SetBgColor(Color bgColor){
    // The colour is stored so that a later unlock restores it; a locked slot keeps the locked
    // colour for now.
    defaultBgColor = bgColor;
    
     if (locked){
       bgImage.color = LOCKED_BG_COLOR;
     } else {
       bgImage.color = defaultBgColor;
     }
  }

  public void SetLockedStatus(bool unlocked)
  {
    if (!unlocked)
    {
      bgImage.color = LOCKED_BG_COLOR;
      skillNameText.gameObject.SetActive(false);
      tierStars.gameObject.SetActive(false);
      lockIcon.gameObject.SetActive(true);
      locked = true;
    }
    else
    {
      bgImage.color = defaultBgColor;
      skillNameText.gameObject.SetActive(true);
      tierStars.gameObject.SetActive(true);
      lockIcon.gameObject.SetActive(false);
      locked = false;
    }
  }

  public void OnSelect()
  {
    if (onSelect != null && !locked)
    {
      // onSelect fires on every accepted tap, including the second tap of a double tap, which then
      // also triggers OnDoubleTap.
      AudioController.PlayAndDestroy("ClickSound", 0.2F);
      successiveTaps += 1;
      onSelect(slotIndex);
      

      // The counters reset before the callback, so a third quick tap starts a new count.
      if (successiveTaps >= QUICK_TAP_QUANTITY)
      {
        doubleTapTimer = 0;
        successiveTaps = 0;
        OnDoubleTap();
      }
    }
    else
    {
      // Reached for locked slots and also when no select callback was set; such taps do not count
      // toward a double tap.
      AudioController.PlayAndDestroy("RejectWorker", 0f, .3f);
    }
  }

  void OnDoubleTap()
  {
    if (onDoubleTap != null)
    {
      onDoubleTap(slotIndex);
    }
  }

  void InitializeTierStars(int skillTier)
  {
    tierStars = tierStarsPrefab.InstantiatePrefab<BattleSkillTierStars>(TIER_STARS_OBJ_NAME, tierStarsContainer);
    tierStars.starSpriteSize = BattleSkillTierStars.StarSize.Small;
    tierStars.Initialize(skillTier);
  }

  void SetStarVisibility(Game.Battle.PlayerSkill skill)
  {
    tierStars.gameObject.SetActive(skill != null);
  }

  void SetAmmoResource(Game.Battle.PlayerSkill skill)
  {
    // The cost line is hidden for empty slots and for skills whose data says they use no ammo
    // resource.
    if (skill == null || !skill.SkillData.UsesAmmoResource)
    {
      ammoTypeText.gameObject.SetActive(false);
      return;
    }

    string resourceName = ReferenceDataManager.GetNameForItem(skill.SkillData.ammoResource);
    float resourcePerUse = skill.SkillData.ammoCostPerUse;
    ammoTypeText.gameObject.SetActive(true);
    // Shows the per-use cost, then the resource's display name, then "/ Use".
    ammoTypeText.text = resourcePerUse + " " + resourceName + " / Use";
  }

  void SetAmmoQuantity(Game.Battle.PlayerSkill skill, float ammoAvailable)
  {
    // Skills with no positive ammo capacity show no quantity.
    if (skill == null || skill.SkillData.ammo <= 0)
    {
      ammoQuantityText.gameObject.SetActive(false);
      return;
    }

    float maxAmmo = skill.SkillData.ammo;
    // For example, a capacity of 10 with 4 available gives "4 / 10" in red. Skills that draw no
    // ammo resource always show full, such as "10 / 10" in black.
    float usableAmmo = skill.SkillData.UsesAmmoResource ? Mathf.Min(ammoAvailable, maxAmmo) : maxAmmo;
    ammoQuantityText.text = usableAmmo + " / " + maxAmmo;
    ammoQuantityText.color = usableAmmo < maxAmmo ? INSUFFICIENT_AMMO_COLOR : DEFAULT_AMMO_COLOR;
    ammoQuantityText.gameObject.SetActive(true);
  }
}
