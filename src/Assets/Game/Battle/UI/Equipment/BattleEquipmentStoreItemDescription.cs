/*
 * Shows a store's upper-cased name in the store's colour and a purchase hint that UpdateView can
 * replace on its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleEquipmentStoreItemDescription : MonoBehaviour
{
  public Text storeNameText;
  public Text purchaseHintText;

  Color storeColor;

  public void Initialize(string storeName, Color storeColor, string purchaseHint)
  {
    this.storeColor = storeColor;
    storeNameText.text = storeName.ToUpper();
    storeNameText.color = storeColor;
    UpdateView(purchaseHint);
  }

  public void UpdateView(string purchaseHint)
  {
    purchaseHintText.text = purchaseHint;
  }

  public void SetColor(Color textColor, Color altTextColor, bool isDarkMode)
  {
    // In dark mode, a store that uses the default store colour takes the given text colour
    // instead; any other store keeps its own colour in both modes.
    bool usesDefaultColor = storeColor == SkillStoreData.DEFAULT_COLOR;
    storeNameText.color = isDarkMode && usesDefaultColor ? textColor : storeColor;
    purchaseHintText.color = altTextColor;
  }
}
