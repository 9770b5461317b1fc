/*
 * Shows one upgrade indicator as an image that is white when the upgrade can be taken and dark
 * grey otherwise. Visibility is the game object's own active flag, which IsVisible reads back.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobPanelUpgradeIndicatorView : MonoBehaviour {
   public static Color DISABLED_COLOR = new Color(76/255f, 76/255f, 76/255f, 1f);

   public static Color ENABLED_COLOR = Color.white;

   /// <summary>
   /// Static and overwritten by SetColor, so a border color set on any indicator is also applied by
   /// every indicator initialized afterwards.
   /// </summary>
   public static Color borderColor = new Color(139/255f, 139/255f, 139/255f, 1f);

   public Image indicatorImage;

   public Image borderImage;

   public void Initialize(JobUpgradePanelIndicatorViewModel indicatorViewModel) {
      UpgradeIndicatorImageForState(indicatorViewModel.isAvailable);
      SetIndicatorVisibility(indicatorViewModel.isVisible);
      borderImage.color = borderColor;
   }

   public void UpdateView(JobUpgradePanelIndicatorViewModel indicatorViewModel) {
      UpgradeIndicatorImageForState(indicatorViewModel.isAvailable);
      SetIndicatorVisibility(indicatorViewModel.isVisible);
   }

   public void SetColor(Color newBorderColor) {
      borderColor = newBorderColor;
      borderImage.color = borderColor;
   }

   public bool IsVisible() {
      return gameObject.activeSelf;
   }

   private void UpgradeIndicatorImageForState(bool canUpgrade) {
      indicatorImage.color = canUpgrade ? ENABLED_COLOR : DISABLED_COLOR;
   }

   private void SetIndicatorVisibility(bool isVisible) {
      gameObject.SetActive(isVisible);
   }
}
