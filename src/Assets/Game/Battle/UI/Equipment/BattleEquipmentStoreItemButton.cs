/*
 * A purchase button for one equipment store item: it shows the cost as amount plus resource name,
 * and it counts as disabled while its click timer runs or the item can't be afforded.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleEquipmentStoreItemButton : AbstractButtonView
{
  public Text costText;

  bool canAfford;

  public void Initialize(System.Action onPurchase, ResourceType costResource, float costAmount, bool canAfford)
  {
    base.Initialize(onPurchase);
    this.canAfford = canAfford;
    SetCostText(costResource, costAmount);
    ToggleButtonStatus();
  }

  public void UpdateView(ResourceType costResource, float costAmount, bool canAfford)
  {
    SetCostText(costResource, costAmount);
    // The cost text is rewritten on every call, but the button status is toggled only when
    // affordability actually changes.
    if (this.canAfford != canAfford)
    {
      this.canAfford = canAfford;
      ToggleButtonStatus();
    }
  }

  protected override bool IsDisabled
  {
    get
    {
      return ClickTimerActive || !canAfford;
    }
  }

  void SetCostText(ResourceType costResource, float costAmount)
  {
    costText.text = costAmount + " " + ReferenceDataManager.GetNameForItem(costResource);
  }
}
