/*
 * Lays out the skill store list. Initialize creates a title and one row per store whose data
 * starts unlocked, then stacks the rows vertically in list order. Each row shows the store entry
 * whose index is the purchase count from the history callback, and affordability is checked
 * against the resource collection. UpdateViews refreshes the title and rows from fresh resources,
 * AddUnlockedSkillStore appends a row later, and SetColors recolours existing rows while
 * remembering the palette so that rows added afterwards match. Purchase clicks travel from a row
 * through OnPurchase to the callback passed in.
 */
using Game.Battle;
using Game.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleEquipmentStoreView : MonoBehaviour
{
  /// <summary>
  /// Vertical gap between rows, added to each row's own height when positioning.
  /// </summary>
  private const float STORE_ITEM_SPACING = 45f;
  private const string PAGE_TITLE = "LEARN SKILLS";
  private const string TITLE_OBJ_NAME = "TITLE";

  /// <summary>
  /// Selects which tab's reference data supplies the resource shown in the title.
  /// </summary>
  private const BattleTab battleTab = BattleTab.Equipment;

  public GameObject storeItemPrefab;
  public GameObject titlePrefab;
  public GameObject itemsContainer;

  BattlePageTitle pageTitle;
  List<BattleEquipmentStoreItemView> itemViews;
  Func<string, SkillStoreData> getStoreData;
  Func<string, Game.Battle.PlayerSkillStoreHistory> getSkillStoreHistory;
  Action<string> onPurchase;

  Color storeBgColor;
  Color storeBorderColor;
  Color storeMainTextColor;
  Color storeAltTextColor;
  Color storeButtonBgColor;
  Color storeButtonTextColor;
  /// <summary>
  /// Set once SetColors has run; until then, added rows keep their prefab colours.
  /// </summary>
  bool colorChangeFlag;

  public void Initialize(List<SkillStoreData> skillStoreData,
    Func<string, SkillStoreData> getStoreData,
    Func<string, Game.Battle.PlayerSkillStoreHistory> getSkillStoreHistory,
    ResourceCollection resourceCollection,
    Action<string> onPurchase)
  {
    this.getStoreData = getStoreData;
    this.getSkillStoreHistory = getSkillStoreHistory;
    this.onPurchase = onPurchase;

    CreateTitle(resourceCollection);

    // itemViews must exist before CreateStoreItem, which appends to it.
    itemViews = new List<BattleEquipmentStoreItemView>();
    for (int i = 0; i < skillStoreData.Count; i++)
    {
      SkillStoreData storeDataItem = skillStoreData[i];

      //Ignore locked stores
      if (!storeDataItem.startUnlocked)
      {
        continue;
      }

      CreateStoreItem(resourceCollection, storeDataItem);
    }

    // Positions go by list index, so rows close up over the skipped locked stores.
    OrderStoreItemViews();
  }
  
  public void UpdateViews(ResourceCollection resourceCollection)
  {
    UpdateTitle(resourceCollection);
    for(int i = 0; i < itemViews.Count; i++)
    { 
        BattleEquipmentStoreItemView itemView = itemViews[i];
        SkillStoreData skillStoreDataItem = GetStoreData(itemView.StoreItemReference);
        // The number of purchases made so far is the index of the entry to show, so each purchase
        // moves the row on to the store's next entry.
        int currentStoreEntryIndex = getSkillStoreHistory(itemView.StoreItemReference).Purchases;

        UpdateStoreItem(resourceCollection, itemView, skillStoreDataItem, currentStoreEntryIndex);
      }   
  }

  public void AddUnlockedSkillStore(string storeName, ResourceCollection resourceCollection, bool isDarkMode)
  {
    var skillStoreDataItem = GetStoreData(storeName);
    // The new row goes at the end of itemViews, so OrderStoreItemViews places it below all earlier
    // rows.
    var itemView = CreateStoreItem(resourceCollection, skillStoreDataItem);
    if (colorChangeFlag){
       itemView.SetColors(
                storeBgColor,
                storeMainTextColor,
                storeBorderColor,
                storeButtonTextColor,
                storeButtonBgColor,
                storeAltTextColor,
                isDarkMode);
    }
    OrderStoreItemViews();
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
    
    for (int i = 0; i < itemViews.Count; i++)
    {
      BattleEquipmentStoreItemView item = itemViews[i];
      item.SetColors(bgColor, textColor, borderColor, buttonTextColor, buttonBgColor, altTextColor, isDarkMode);
    }

    storeBgColor = bgColor;
    storeBorderColor = borderColor;
    storeMainTextColor = textColor;
    storeAltTextColor = altTextColor;
    storeButtonBgColor = buttonBgColor;
    storeButtonTextColor = buttonTextColor;
    // Recording the palette lets AddUnlockedSkillStore colour rows created after this call.
    colorChangeFlag = true;
  }

  void CreateTitle(ResourceCollection resourceCollection)
  {
    pageTitle = titlePrefab.InstantiatePrefab<BattlePageTitle>(TITLE_OBJ_NAME, transform);
    // Makes the title the first child of this object, ahead of any rows or other children.
    pageTitle.transform.SetAsFirstSibling();

    BattleTabData battleTabData = ReferenceDataManager.GetBattleTabData(battleTab);
    // The title shows the current amount of the resource chosen by the tab data.
    float usableResourceAmount = resourceCollection[battleTabData.ResourceToDisplay];
    pageTitle.Initialize(PAGE_TITLE, battleTabData.ResourceToDisplay, usableResourceAmount);
  }

  void UpdateTitle(ResourceCollection resourceCollection)
  {
    BattleTabData battleTabData = ReferenceDataManager.GetBattleTabData(battleTab);
    float usableResourceAmount = resourceCollection[battleTabData.ResourceToDisplay];
    pageTitle.UpdateView(battleTabData.ResourceToDisplay, usableResourceAmount);
  }

  BattleEquipmentStoreItemView CreateStoreItem(
    ResourceCollection resourceCollection,
    SkillStoreData skillStoreDataItem)
  {
    // History is looked up by display name, which is the same string stored as the row's reference
    // and later used by UpdateViews.
    int currentStoreEntryIndex =  getSkillStoreHistory(skillStoreDataItem.displayName).Purchases; 
    BattleEquipmentStoreItemView itemView = InstantiateStoreItem(skillStoreDataItem.displayName);
    InitializeStoreItem(resourceCollection, itemView, skillStoreDataItem, currentStoreEntryIndex);
    itemViews.Add(itemView);
    return itemView;
  }

  void UpdateStoreItem(
    ResourceCollection resourceCollection,
    BattleEquipmentStoreItemView storeItemView,
    SkillStoreData skillStoreDataItem,
    int currentStoreEntryIndex)
  {
    SkillStoreEntry currentStoreEntry = skillStoreDataItem.GetEntry(currentStoreEntryIndex);
    // An item is affordable when the held amount of the cost resource is at least the cost; for
    // example, 30 held against a cost of 30 counts as affordable.
    bool canAfford = resourceCollection[currentStoreEntry.costResource] >= currentStoreEntry.costAmount;


    storeItemView.UpdateView(currentStoreEntry, canAfford);
  }

  void InitializeStoreItem(
    ResourceCollection resourceCollection,
    BattleEquipmentStoreItemView storeItemView,
    SkillStoreData skillStoreDataItem,
    int currentStoreEntryIndex)
  {
    SkillStoreEntry currentStoreEntry = skillStoreDataItem.GetEntry(currentStoreEntryIndex);
    // Stores without a custom text colour fall back to the shared default colour.
    Color textColor = skillStoreDataItem.useCustomTextColor ? skillStoreDataItem.customTextColor : SkillStoreData.DEFAULT_COLOR;
    bool canAfford = resourceCollection[currentStoreEntry.costResource] >= currentStoreEntry.costAmount;
    storeItemView.Initialize(
      skillStoreDataItem.displayName,
      textColor,
      currentStoreEntry,
      canAfford,
      OnPurchase);
  }

  BattleEquipmentStoreItemView InstantiateStoreItem(string objName)
  {
    GameObject storeItemObj = GameObject.Instantiate(storeItemPrefab);
    BattleEquipmentStoreItemView storeItemView = storeItemObj.GetComponent<BattleEquipmentStoreItemView>();
    storeItemObj.name = objName;
    // Passing false keeps the prefab's local layout when parenting into the container.
    storeItemObj.transform.SetParent(itemsContainer.transform, false);

    return storeItemView;
  }
  
  void OrderStoreItemViews()
  {
    for(int i = 0; i < itemViews.Count; i++)
    {
      var itemView = itemViews[i];
      PositionStoreItem(itemView.gameObject.GetRectTransform(), i);
    }
  }

  void PositionStoreItem(RectTransform storeItemRectTransform, int itemIndex)
  {
    // Rows run downward from the container anchor. With a row height of 100, index 2 sits at y =
    // -2 * (45 + 100) = -290. The formula uses each row's own height, so it assumes all rows share
    // one height.
    storeItemRectTransform.SetAnchoredPositionY(-1 * itemIndex * (STORE_ITEM_SPACING + storeItemRectTransform.rect.height));
  }

  void OnPurchase(string storeName)
  {
    if(onPurchase != null)
    {
      onPurchase(storeName);
    }
  }

  SkillStoreData GetStoreData(string storeName)
  {
    // Returns null when no lookup delegate was supplied.
    if (getStoreData != null)
    {
      return getStoreData(storeName);
    }
    return null;
  }
}
