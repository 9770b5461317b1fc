/*
 * Thin front for the equipment tab. Initialize hands the store view all skill store data, the
 * reference-data lookup, a null-guarded history accessor and the purchase callback; the other
 * public methods forward to the store view or to the stored callbacks.
 */
using Game.Battle;
using UnityEngine;

public class BattleEquipmentViewController : MonoBehaviour
{
  public BattleEquipmentStoreView storeView;
  
  System.Action<string> onPurchase;
  System.Func<string, Game.Battle.PlayerSkillStoreHistory> getSkillStoreHistory;

  public void Initialize(System.Action<string> onPurchase, System.Func<string, Game.Battle.PlayerSkillStoreHistory> getSkillStoreHistory, ResourceCollection resourceCollection)
  {
    this.onPurchase = onPurchase;
    this.getSkillStoreHistory = getSkillStoreHistory;
    // The store view receives this class's GetSkillStoreHistory, so a missing history callback
    // yields null instead of a call on a null delegate.
    storeView.Initialize(ReferenceDataManager.GetAllSkillStoreData(), ReferenceDataManager.GetSkillStoreData, GetSkillStoreHistory, resourceCollection, onPurchase);
  }

  public void UpdateViews(ResourceCollection resourceCollection)
  {
    storeView.UpdateViews(resourceCollection);
  }

  public void AddUnlockedSkillStore(string storeName, ResourceCollection resourceCollection, bool isDarkMode)
  {
    storeView.AddUnlockedSkillStore(storeName, resourceCollection, isDarkMode);
  }

  public Game.Battle.PlayerSkillStoreHistory GetSkillStoreHistory(string storeName)
  {
    if (getSkillStoreHistory != null)
    {
      return getSkillStoreHistory(storeName);
    }

    return null;
  }

  public void OnPurchase(string storeName)
  {
    if (onPurchase != null)
    {
      onPurchase(storeName);
    }
  }
}
