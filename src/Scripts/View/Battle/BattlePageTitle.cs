/*
 * Shows a battle page title and a resource total line. Initialize sets both, UpdateView refreshes
 * only the total, and a resource of None blanks the line.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlePageTitle : MonoBehaviour
{
  // References to the UI that we need to update/use
  public Text titleText;
  public Text resourceText;

  // Setup the view 
  public void Initialize(string title, ResourceType resource, float resourceQuantity) {
    this.titleText.text = title;
    SetResourceText(resource, resourceQuantity);
  }
  
  public void UpdateView(ResourceType resource, float resourceQuantity) {
    SetResourceText(resource, resourceQuantity);
  }

  void SetResourceText(ResourceType resource, float resourceQuantity) {
    if (ShouldDisplayResource(resource)) {
      this.resourceText.text = CreateResourceText(resource, resourceQuantity);
    } else {
      this.resourceText.text = string.Empty;
    }
  }
  string CreateResourceText(ResourceType resource, float resourceQuantity) {
    var resourceName = ReferenceDataManager.GetNameForItem(resource);
    // Quantities strictly between 0 and 1 show as "< 1". Anything else is rounded to one decimal,
    // so 12.34 shows as 12.3 and 0 shows as 0.
    var formattedQuantity = resourceQuantity < 1f && resourceQuantity > 0 ? "< 1" : System.Math.Round(resourceQuantity, 1).ToString();

    return $"{resourceName} Total: {formattedQuantity}";
  }

  bool ShouldDisplayResource(ResourceType resource) {
    return !(resource == ResourceType.None);
  }
}
