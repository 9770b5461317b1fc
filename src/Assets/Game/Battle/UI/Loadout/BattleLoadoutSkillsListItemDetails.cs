/*
 * Builds a skill's details panel from three copies of one section prefab: effects, speed and ammo.
 * Each copy gets a header and its lines, and the copies are stacked top to bottom in that order.
 * The panel hides itself at the end of Initialize, so it stays hidden until something activates
 * it.
 */
using Game.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class BattleLoadoutSkillsListItemDetails : MonoBehaviour
{
  private const string EFFECTS_OBJ_NAME = "EffectsSection";
  private const string EFFECTS_HEADER = "EFFECTS";

  private const string SPEED_OBJ_NAME = "SpeedSection";
  private const string SPEED_HEADER = "SPEED";

  private const string AMMO_OBJ_NAME = "AmmoSection";
  private const string AMMO_HEADER = "AMMO";

  public GameObject detailsSectionPrefab;

  BattleLoadoutSkillsListItemDetailsSection effectsSection;
  BattleLoadoutSkillsListItemDetailsSection speedSection;
  BattleLoadoutSkillsListItemDetailsSection ammoSection;

  public void Initialize(
    List<string> effectsText,
    List<string> ammoText,
    List<string> speedText)
  {
    effectsSection = detailsSectionPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemDetailsSection>(EFFECTS_OBJ_NAME, transform);
    speedSection = detailsSectionPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemDetailsSection>(SPEED_OBJ_NAME, transform);
    ammoSection = detailsSectionPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemDetailsSection>(AMMO_OBJ_NAME, transform);

    InitializeSection(effectsSection, EFFECTS_HEADER, effectsText, 0);
    InitializeSection(speedSection, SPEED_HEADER, speedText, 1);
    InitializeSection(ammoSection, AMMO_HEADER, ammoText, 2);

    gameObject.SetActive(false);
  }

  void InitializeSection(BattleLoadoutSkillsListItemDetailsSection section, string header, List<string> content, int position)
  {
    section.Initialize(header, content);
    RectTransform sectionRectTransform = section.gameObject.GetRectTransform();
    // Position n sits n section heights below the anchor; with 60-unit sections, effects is at 0,
    // speed at -60 and ammo at -120. This assumes all sections share one height.
    sectionRectTransform.SetAnchoredPositionY(-1f * position * sectionRectTransform.rect.height);
  }
}
