/*
 * Builds one store row. Initialize creates a description child and a buy-button child under this
 * object, fills them from the current store entry, and hooks the button to a wrapper that reports
 * this row's store name. UpdateView and SetColors then act on those two children, so Initialize
 * has to run first on each instance. Purchases flow from the button through OnPurchase to the
 * callback supplied by the owning store view.
 */
using Game.Battle;
using Game.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BattleEquipmentStoreItemView : MonoBehaviour
{
  private const string DESCRIPTION_OBJ_NAME = "StoreItemDescription";
  private const string BUTTON_OBJ_NAME = "StoreItemButton";

  public GameObject storeItemDescriptionPrefab;
  public GameObject storeItemButtonPrefab;
  public Image bgImage;
  public Image borderImage;

  BattleEquipmentStoreItemDescription description;
  BattleEquipmentStoreItemButton buyButton;

  System.Action<string> onPurchase;
  string storeItemReference;

  public void Initialize(
    string storeName,
    Color storeColor,
    SkillStoreEntry currentStoreEntry,
    bool canAfford,
    System.Action<string> onPurchase)
  {
    this.onPurchase = onPurchase;
    // The store name also serves as the key the owner uses to look up store data and purchase
    // history for this row.
    storeItemReference = storeName;

    description = InstantiateChild<BattleEquipmentStoreItemDescription>(storeItemDescriptionPrefab, DESCRIPTION_OBJ_NAME);
    buyButton = InstantiateChild<BattleEquipmentStoreItemButton>(storeItemButtonPrefab, BUTTON_OBJ_NAME);

    description.Initialize(
      storeName,
      storeColor,
      currentStoreEntry.purchaseHint);

    // The button gets the parameterless OnPurchase wrapper, which adds the store name when it
    // fires.
    buyButton.Initialize(OnPurchase, currentStoreEntry.costResource, currentStoreEntry.costAmount, canAfford);
  }

  public void UpdateView(SkillStoreEntry currentStoreEntry, bool canAfford)
  {
    description.UpdateView(currentStoreEntry.purchaseHint);
    buyButton.UpdateView(currentStoreEntry.costResource, currentStoreEntry.costAmount, canAfford);
  }

  public string StoreItemReference { get { return storeItemReference; } }

  void OnPurchase()
  {
    if (onPurchase != null)
    {
      onPurchase(storeItemReference);
    }
  }

  /// <summary>
  /// Clones the prefab, renames the clone and parents it to this row. Passing false to SetParent
  /// keeps the prefab's local layout instead of its world position. The prefab must carry a T
  /// component for the returned value to be usable.
  /// </summary>
  T InstantiateChild<T>(GameObject prefab, string objName) where T : MonoBehaviour
  {
    GameObject childObj = GameObject.Instantiate(prefab);
    T childComponent = childObj.GetComponent<T>();
    childObj.name = objName;
    childObj.transform.SetParent(this.transform, false);

    return childComponent;
  }

  public void SetColors(
      Color bgColor,
      Color textColor,
      Color borderColor,
      Color buttonTextColor,
      Color buttonBgColor,
      Color altTextColor,
      bool isDarkMode)
    {
      description.SetColor(textColor, altTextColor, isDarkMode);
      buyButton.SetButtonBGColor(buttonBgColor);
      buyButton.SetButtonTextColor(buttonTextColor);
      bgImage.color = bgColor;
      borderImage.color = borderColor;
      
    }
  
}
