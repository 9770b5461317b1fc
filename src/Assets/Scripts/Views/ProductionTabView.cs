/*
 * A button for one production tab. Initialize stores the tab and a switch callback, then fills the
 * label and icon from that tab's reference data. SwitchToTab hands the stored tab back to the
 * callback, so Initialize must run first.
 */
using UnityEngine;

public class ProductionTabView: MonoBehaviour {
  private ProductionTab linkedTab;
  private System.Action<ProductionTab> switchToTab;
  public UnityEngine.UI.Text tabLabel;
  public UnityEngine.UI.Image tabIcon;
  public Color iconColor;

  public void Initialize(ProductionTab linkedTab, System.Action<ProductionTab> switchToTab) {
    this.linkedTab = linkedTab;
    this.switchToTab = switchToTab;
    TabData tabData = ReferenceDataManager.GetTabData(linkedTab);

    tabLabel.text = tabData.displayedName;
    tabLabel.color = tabData.textColor;
    // ResetIconColor later puts this color back on the icon.
    iconColor = tabData.textColor;

    // A tab with an icon shows only the icon, tinted with the tab's text color and kept to its
    // aspect ratio; a tab without one shows only the label.
    if(tabData.icon == null) {
      tabIcon.gameObject.SetActive(false);
    }
    else {
      tabLabel.gameObject.SetActive(false);
      tabIcon.sprite = tabData.icon;
      tabIcon.preserveAspect = true;
      tabIcon.color = tabData.textColor;
    }
  }

  public void ResetIconColor() {
    tabIcon.color = iconColor;
  }

  /// <summary>
  /// Before Initialize, switchToTab is null and this call throws.
  /// </summary>
  public void SwitchToTab() {
    switchToTab(linkedTab);
  }

  public ProductionTab LinkedTab {
    get {
      return linkedTab;
    }
  }

}
