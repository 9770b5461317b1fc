/*
 * Fills a strip with text in one of two ways. A single string goes into the existing Text, while a
 * list puts its first value there and clones that Text for each further value, spacing them in
 * columns. Each path sets the strip background and the font of every text it touches.
 */
using Game.Extensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleLoadoutSkillsListItemDetailsSubSection : MonoBehaviour
{
  private const float DEFAULT_X_OFFSET = 15f;
  private const float FULL_TEXT_WIDTH = 500f;
  private const float VALUE_X_SPACING = 200f;
  
  public Image background;
  public Text text;

  public void Initialize(Color bgColor, Font font, int fontSize, List<string> textValues)
  {
    for (int i = 0; i < textValues.Count; i++)
    {
      string val = textValues[i];
      // Clones are named after their value and parented to this strip.
      Text textComponent = i == 0 ? text : text.gameObject.InstantiatePrefab<Text>(val, transform);
      RectTransform textRect = textComponent.gameObject.GetRectTransform();
      // Columns sit at x = 15, 215, 415 and so on.
      textRect.SetAnchoredPositionX(DEFAULT_X_OFFSET + i * VALUE_X_SPACING);
      textComponent.text = val;

      InitializeStyle(textComponent, bgColor, font, fontSize);
    }

    // A lone value is widened to 500 because no other column shares the row. An empty list changes
    // nothing, leaving the background and font untouched.
    if (textValues.Count == 1)
    {
      RectTransform textRect = text.gameObject.GetRectTransform();
      textRect.sizeDelta = new Vector2(FULL_TEXT_WIDTH, textRect.sizeDelta.y);
    }
  }

  public void Initialize(Color bgColor, Font font, int fontSize, string textValue)
  {
    text.text = textValue;

    InitializeStyle(text, bgColor, font, fontSize);
  }

  void InitializeStyle(Text textComponent, Color bgColor, Font font, int fontSize)
  {
    background.color = bgColor;
    textComponent.font = font;
    textComponent.fontSize = fontSize;
  }
}
