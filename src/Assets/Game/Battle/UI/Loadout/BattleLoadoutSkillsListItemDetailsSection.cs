/*
 * Builds one details section as a header strip and a content strip from the same subsection
 * prefab. It colours them with fixed greys and the configured fonts, then places the content
 * directly under the header.
 */
using Game.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class BattleLoadoutSkillsListItemDetailsSection : MonoBehaviour
{
  private const string HEADER_OBJ_NAME = "Header";
  private const string CONTENT_OBJ_NAME = "Content";

  private static Color HEADER_BG_COLOR = new Color(114f / 255f, 114f / 255f, 114f / 255f);
  private static Color CONTENT_BG_COLOR = new Color(54f / 255f, 54f / 255f, 54f / 255f);

  public GameObject subSectionPrefab;

  public Font headerFont;
  public int headerFontSize;
  public Font contentFont;
  public int contentFontSize;

  BattleLoadoutSkillsListItemDetailsSubSection headerSubSection;
  BattleLoadoutSkillsListItemDetailsSubSection contentSubSection;

  public void Initialize(string sectionName, List<string> contentText)
  {
    headerSubSection = subSectionPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemDetailsSubSection>(HEADER_OBJ_NAME, transform);
    contentSubSection = subSectionPrefab.InstantiatePrefab<BattleLoadoutSkillsListItemDetailsSubSection>(CONTENT_OBJ_NAME, transform);

    headerSubSection.Initialize(HEADER_BG_COLOR, headerFont, headerFontSize, sectionName);
    // The header uses the single-string overload, and the content uses the list overload, which
    // can lay out several values in columns.
    contentSubSection.Initialize(CONTENT_BG_COLOR, contentFont, contentFontSize, contentText);

    PositionSubSection(headerSubSection.gameObject.GetRectTransform(), 0);
    PositionSubSection(contentSubSection.gameObject.GetRectTransform(), 1);
  }

  void PositionSubSection(RectTransform rectTransform, int pos)
  {
    // pos 0 stays at the anchor; pos 1 moves down by the rect's own height, so the content's
    // height sets the offset.
    rectTransform.SetAnchoredPositionY(-1f * rectTransform.rect.height * pos);
  }
}
