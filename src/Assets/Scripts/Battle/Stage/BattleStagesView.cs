/*
 * Page that lists stage entries under a title showing the amount of the battle tab's currency.
 * Initialize creates an entry for each stage marked as starting unlocked, and
 * AddUnlockedBattleStage appends more later. Entries are stacked downward in list order, with a
 * gap that shrinks once there are many stages. SetColors paints every entry and caches the colours
 * with a flag, so entries added afterwards get the same colours. UpdateView fetches each stage's
 * data again by its reference and passes along whether the player can afford that stage's cost.
 */
using System;
using System.Collections.Generic;
using Game.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BattleStagesView : MonoBehaviour {

  /// <summary>
  /// Compared with the number of stage entries: more than 8 entries use TIGHT_STAGE_VIEW_SPACING,
  /// and 8 or fewer use STAGE_VIEW_SPACING.
  /// </summary>
  private const float SPACING_THRESHOLD    = 8f;
  private const float TIGHT_STAGE_VIEW_SPACING = 8f;
  private const float STAGE_VIEW_SPACING   = 20f;
  private const string PAGE_TITLE          = "AREAS";
  private const string TITLE_OBJ_NAME      = "TITLE";

  private const BattleTab battleTab = BattleTab.Battle;
  
  public GameObject stageViewPrefab;
  public GameObject titlePrefab;
  public Transform stagesContainer;

  private BattlePageTitle pageTitle;
  /// <summary>
  /// List order is display order from top to bottom; PositionStageView places each entry by its
  /// index here.
  /// </summary>
  private List<BattleStageView> stageViews;

  private Action<string> onStageSelect;
  private Func<string, Game.Battle.PlayerStageProgressItem> getStageProgress;

  private Color stageBgColor;
  private Color stageTextColor;
  private Color stageBorderColor;
  private Color stageButtonTextColor;
  private Color stageButtonBgColor;

  private Color detailsBgColor;
  private Color detailsProgressBgColor;
  private Color detailsTextColor;
  private Color detailsAltTextColor;

  /// <summary>
  /// Stays false until SetColors first runs; until then, newly added entries keep their prefab
  /// colours.
  /// </summary>
  private bool colorChangeFlag;

  public void Initialize(List<BattleStageData> battleStageData, Action<string> onStageSelect, Func<string, Game.Battle.PlayerStageProgressItem> getStageProgress, ResourceCollection resourceCollection) {
    this.onStageSelect = onStageSelect;
    this.getStageProgress = getStageProgress;

    CreateTitle(resourceCollection);
    stageViews = new List<BattleStageView>();

    for (int i = 0; i < battleStageData.Count; i++) {
      BattleStageData stage = battleStageData[i];
      if (!stage.startUnlocked) {
        // Locked stages are skipped here and only appear once AddUnlockedBattleStage is called for
        // them.
        continue;
      }
      CreateStageView(stage);
    }

    // Positioning runs after every entry exists, because the gap depends on the total count.
    OrderStageViews();
  }

  public void UpdateView(ResourceCollection resourceCollection) {
    UpdateTitle(resourceCollection);
    for (int i = 0; i < stageViews.Count; i++) {
      BattleStageView stageView = stageViews[i];
      BattleStageData stageData = ReferenceDataManager.GetBattleStageData(stageView.StageReference);
      float amount = resourceCollection[stageData.costResource];

      // A stage is affordable when the held amount reaches its cost exactly: holding 10 against a
      // cost of 10 counts.
      stageView.UpdateView(stageData, GetStageProgress(stageView.StageReference), amount >= stageData.cost);
    }
  }

  public void AddUnlockedBattleStage(BattleStageData stageData) {
    BattleStageView stageView = CreateStageView(stageData);
    if (colorChangeFlag) {
      stageView.SetColors(stageBgColor, stageTextColor, stageBorderColor, stageButtonTextColor, stageButtonBgColor);
      stageView.SetDetailsColors(detailsBgColor, detailsProgressBgColor, detailsTextColor, detailsAltTextColor);
    }
    // Every entry is repositioned, not only the new one, because the count can cross the
    // threshold: going from 8 to 9 entries switches all of them to the tight gap.
    OrderStageViews();
  }

  public void ShowStageDetails(string stageReference) {
    for (int i = 0; i < stageViews.Count; i++) {
      BattleStageView stageView = stageViews[i];
      // Stops at the first entry whose reference matches; an unknown reference shows nothing.
      if (stageView.StageReference == stageReference) {
        stageView.ShowDetails();
        break;
      }
    }
  }

  public void SetColors(Color bgColor, Color textColor, Color borderColor, Color buttonTextColor, Color buttonBgColor, Color detailsBgColor, Color detailsProgressBgColor, Color detailsTextColor, Color detailsAltTextColor) {
    for (int i = 0; i < stageViews.Count; i++) {
      BattleStageView stageView = stageViews[i];
      stageView.SetColors(bgColor, textColor, borderColor, buttonTextColor, buttonBgColor);
      stageView.SetDetailsColors(detailsBgColor, detailsProgressBgColor, detailsTextColor, detailsAltTextColor);
    }
    this.stageBgColor = bgColor;
    this.stageTextColor = textColor;
    this.stageBorderColor = borderColor;
    this.stageButtonTextColor = buttonTextColor;
    this.stageButtonBgColor = buttonBgColor;
    this.detailsBgColor = detailsBgColor;
    this.detailsProgressBgColor = detailsProgressBgColor;
    this.detailsTextColor = detailsTextColor;
    this.detailsAltTextColor = detailsAltTextColor;
    colorChangeFlag = true;
  }

  private void CreateTitle(ResourceCollection resourceCollection) {
    pageTitle = titlePrefab.InstantiatePrefab<BattlePageTitle>(TITLE_OBJ_NAME, this.transform);
    // The title becomes the first child of this object and is anchored at y 0.
    pageTitle.transform.SetAsFirstSibling();
    pageTitle.gameObject.GetRectTransform().SetAnchoredPositionY(0f);
    BattleTabData tabData = ReferenceDataManager.GetBattleTabData(battleTab);
    float currencyAmount = resourceCollection[tabData.ResourceToDisplay];
    pageTitle.Initialize(PAGE_TITLE, tabData.ResourceToDisplay, currencyAmount);
  }

  private void UpdateTitle(ResourceCollection resourceCollection) {
    BattleTabData tabData = ReferenceDataManager.GetBattleTabData(battleTab);
    float currencyAmount = resourceCollection[tabData.ResourceToDisplay];
    pageTitle.UpdateView(tabData.ResourceToDisplay, currencyAmount);
  }

  private BattleStageView CreateStageView(BattleStageData stageData) {
    GameObject stageViewObj = GameObject.Instantiate(stageViewPrefab);
    BattleStageView stageView = stageViewObj.GetComponent<BattleStageView>();
    stageViewObj.name = stageData.displayName;
    stageViewObj.transform.SetParent(stagesContainer, false);
    // HideAllDetails is passed in as the show-details callback, so opening one entry's details
    // first closes every panel. Progress is looked up by display name, the same key as
    // StageReference.
    stageView.Initialize(stageData, OnStageSelect, HideAllDetails, GetStageProgress(stageData.displayName));
    stageViews.Add(stageView);
    return stageView;
  }

  private void OnStageSelect(string stageReference) {
    onStageSelect(stageReference);
  }

  private void OrderStageViews() {
    for (int i = 0; i < stageViews.Count; i++) {
      BattleStageView stageView = stageViews[i];
      PositionStageView(stageView, i);
    }
  }

  private void PositionStageView(BattleStageView stageView, int position) {
    RectTransform stageViewRT = stageView.gameObject.GetRectTransform();
    float stageViewSpacing = stageViews.Count > SPACING_THRESHOLD ? TIGHT_STAGE_VIEW_SPACING : STAGE_VIEW_SPACING;
    // Each entry sits its index times (its own height plus the gap) below the top: with height 100
    // and a 20 gap the entries land at y 0, -120 and -240.
    float stageViewPositionY = position * (stageViewRT.rect.height + stageViewSpacing);

    stageViewRT.SetAnchoredPositionY(-stageViewPositionY);
  }

  private void HideAllDetails() {
    for(int i = 0; i < stageViews.Count; i++) {
      BattleStageView stageView = stageViews[i];
      stageView.HidePopup();
    }
  }

  private Game.Battle.PlayerStageProgressItem GetStageProgress(string stageName) {
    if( getStageProgress != null )  {
      return getStageProgress(stageName);
    }
    // Returns null when no lookup delegate was supplied.
    return null;
  }
}
