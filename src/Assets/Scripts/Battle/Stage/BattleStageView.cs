/*
 * One entry in the stage list. It creates a hidden details panel, a details button and a start
 * button as its children, then forwards their events. The details panel is shown through a
 * PopupPortal found in the scene during Initialize, and HidePopup deactivates it and moves it back
 * under this view. stageReference holds the stage's display name, which the parent list uses to
 * look up stage data and progress.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BattleStageView : MonoBehaviour {

  private const string DETAILS_BUTTON_OBJ_NAME = "DetailsButton";
  private const string START_BUTTON_OBJ_NAME = "StartButton";
  private const string DETAILS_OBJ_NAME = "Details";

  public GameObject detailsButtonPrefab;
  public GameObject startButtonPrefab;
  public GameObject detailsPrefab;

  public Text stageName;
  public Image bgImage;
  public Image borderImage;
  public Image colorBand;

  private BattleStageDetailsButton detailsButton;
  private BattleStageStartButton startButton;
  private BattleStageDetailsView detailsView;
  private string stageReference;
  public PopupPortal popupPortal;

  private Action<string> onStageSelect;
  private Action onShowDetails;

  public void Initialize(BattleStageData stageData, Action<string> onStageSelect, Action onShowDetails, Game.Battle.PlayerStageProgressItem stageProgress) {
    InitializeDetails(stageData, stageProgress);
    detailsButton = InstantiateChild<BattleStageDetailsButton>(detailsButtonPrefab, DETAILS_BUTTON_OBJ_NAME);
    detailsButton.Initialize(OnDetailsSelect);
    startButton = InstantiateChild<BattleStageStartButton>(startButtonPrefab, START_BUTTON_OBJ_NAME);
    startButton.Initialize(stageData.cost, ReferenceDataManager.GetNameForItem(stageData.costResource), OnStageSelect);

    // Only the label is upper-cased; stageReference keeps the display name as given, because
    // BattleStagesView passes it to ReferenceDataManager.GetBattleStageData and to the progress
    // lookup.
    stageName.text = stageData.displayName.ToUpper();
    stageReference = stageData.displayName;

    // The colour band falls back to the shared default colour unless the stage asks for a custom
    // one.
    colorBand.color = stageData.useCustomTextColor ? stageData.stageTextColor : BattleStageData.DEFAULT_TEXT_COLOR;

    this.onStageSelect = onStageSelect;
    this.onShowDetails = onShowDetails;

    // Replaces whatever PopupPortal was assigned in the inspector with one found in the scene.
    popupPortal = FindObjectOfType<PopupPortal>();
  }

  public void UpdateView(BattleStageData stageData, Game.Battle.PlayerStageProgressItem stageProgress, bool canAffordBattleStart) {
    startButton.UpdateView(canAffordBattleStart);
    detailsView.UpdateView(stageData, stageProgress);
  }

  public void ShowDetails() {
    // In BattleStagesView this callback hides and reparents every details panel, this one
    // included. It has to run before SetAsPopup, otherwise the panel just shown would be
    // deactivated again.
    if(onShowDetails != null)
      onShowDetails();

    popupPortal.SetAsPopup(detailsView.gameObject);
    AudioController.PlayAndDestroy( "ClickSound", 0.2f );
  }

  public string StageReference { get { return stageReference; } }

  public void HidePopup() {
    detailsView.gameObject.SetActive(false);
    // Moves the panel back under this stage view with its local layout kept, undoing the
    // reparenting done for the popup.
    detailsView.transform.SetParent(this.transform, false);
  }

  public void SetColors(Color bgColor, Color textColor, Color borderColor, Color buttonTextColor, Color buttonBgColor) {
    bgImage.color = bgColor;
    stageName.color = textColor;
    borderImage.color = borderColor;
    detailsButton.labelText.color = buttonTextColor;
    detailsButton.bgImage.color = buttonBgColor;

    // Stores the new enabled colours on the start button and paints them directly. ForceUpdate
    // then repaints with the disabled colours if the button is currently disabled.
    startButton.bgColor = buttonBgColor;
    startButton.textColor = buttonTextColor;
    startButton.BG.color = buttonBgColor;
    startButton.startText.color = buttonTextColor;
    startButton.costText.color = buttonTextColor;
    startButton.ForceUpdate();
  }

  public void SetDetailsColors(Color bgColor, Color progressBgColor, Color textColor, Color altTextColor) {
    detailsView.SetColor(bgColor, progressBgColor, textColor, altTextColor);
  }

  private T InstantiateChild<T>(GameObject prefab, string objName) where T : MonoBehaviour {
    GameObject childObj = GameObject.Instantiate(prefab);
    childObj.transform.SetParent(this.transform, false);
    childObj.name = objName;
    return childObj.GetComponent<T>();
  }

  private void InitializeDetails(BattleStageData stageData, Game.Battle.PlayerStageProgressItem stageProgress) {
    // The details panel is created and filled before the buttons, then hidden at once so it stays
    // invisible until ShowDetails runs.
    detailsView = InstantiateChild<BattleStageDetailsView>(detailsPrefab, DETAILS_OBJ_NAME);
    detailsView.Initialize(stageData, stageProgress);
    detailsView.gameObject.SetActive(false);
  }

  private void OnStageSelect() {
    AudioController.PlayAndDestroy( "StageSelect", 0.01f );
    // Reports the stage by its display name, the same key the parent uses for data and progress
    // lookups.
    onStageSelect(stageReference);
  }

  private void OnDetailsSelect() {
    ShowDetails();
  }
}
