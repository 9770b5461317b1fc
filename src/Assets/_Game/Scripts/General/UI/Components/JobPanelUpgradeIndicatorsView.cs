/*
 * Builds and maintains a horizontal row of upgrade indicators for a job, one per upgrade, where
 * only visible indicators take up slots. Initialize instantiates every indicator into the
 * container and lays out the visible ones from left to right. It must run before UpdateView, which
 * indexes indicatorViews by upgrade index, so the upgrade count must not grow afterwards.
 * UpdateView recomputes each indicator's availability and visibility from the job and resources,
 * and relays out the whole row when any visibility flipped or the visible count changed.
 */
using Game.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class JobPanelUpgradeIndicatorsView : MonoBehaviour {
   private const float INDICATOR_OFFSET_X = 4.0f;

   public GameObject upgradeIndicatorPrefab;

   public RectTransform upgradeIndicatorsContainer;

   private List<JobPanelUpgradeIndicatorView> indicatorViews;

   /// <summary>
   /// The visible count from the last layout, which UpdateView compares against.
   /// </summary>
   private int totalVisibleIndicators;

   public void Initialize(Job job, ResourceCollection resourceCollection) {
      indicatorViews = new List<JobPanelUpgradeIndicatorView>();
      int totalVisible = 0;

      // Hidden indicators are still created and stored, so indicatorViews[i] always matches
      // upgrade i.
      for (int i = 0; i < job.GetTotalJobUpgrades(); ++i) {
         JobPanelUpgradeIndicatorView upgradeIndicator = InitializeIndicatorView(job, i);
         JobUpgradePanelIndicatorViewModel indicatorState = GetIndicatorViewState(job, resourceCollection, i);

         upgradeIndicator.Initialize(indicatorState);
         if (indicatorState.isVisible) {
            // The slot index counts only visible indicators, so a hidden upgrade leaves no gap.
            PositionIndicatorView(upgradeIndicator.gameObject.GetRectTransform(), totalVisible);
            ++totalVisible;
         }

         indicatorViews.Add(upgradeIndicator);
      }
      totalVisibleIndicators = totalVisible;
   }

   public void UpdateView(Job job, ResourceCollection resourceCollection) {
      int currentVisible = 0;
      bool visibilityChanged = false;
      for (int i = 0; i < job.GetTotalJobUpgrades(); ++i) {
         JobUpgradePanelIndicatorViewModel indicatorState = GetIndicatorViewState(job, resourceCollection, i);
         // Compared before UpdateView runs, because UpdateView changes the active flag that
         // IsVisible reads.
         visibilityChanged = visibilityChanged || indicatorViews[i].IsVisible() != indicatorState.isVisible;
         indicatorViews[i].UpdateView(indicatorState);
         currentVisible += indicatorState.isVisible ? 1 : 0;
      }
      // Either condition triggers a full relayout over all indicators.
      if (visibilityChanged || currentVisible != totalVisibleIndicators) {
         RecalculateIndicatorPositions();
      }
   }

   public void SetColor(Color indicatorBorderColor) {
      // Does nothing before Initialize has created the list.
      if (indicatorViews == null) {
         return;
      }
      for (int i = 0; i < indicatorViews.Count; ++i) {
         JobPanelUpgradeIndicatorView indicator = indicatorViews[i];
         indicator.SetColor(indicatorBorderColor);
      }
   }

   private JobPanelUpgradeIndicatorView InitializeIndicatorView(Job job, int upgradeIndex) {
      return upgradeIndicatorPrefab.InstantiatePrefab<JobPanelUpgradeIndicatorView>(job.GetUpgradeName(upgradeIndex), upgradeIndicatorsContainer);
   }

   private void PositionIndicatorView(RectTransform indicatorViewRectTransform, int position) {
      // Only X changes: slot × (width + 4). A 20-wide indicator in slot 2 sits at 48.
      indicatorViewRectTransform.SetAnchoredPositionX((position * (indicatorViewRectTransform.rect.width + INDICATOR_OFFSET_X)));
   }

   private void RecalculateIndicatorPositions() {
      int newVisible = 0;
      for (int i = 0; i < indicatorViews.Count; ++i) {
         JobPanelUpgradeIndicatorView indicator = indicatorViews[i];
         if (indicator.IsVisible()) {
            PositionIndicatorView(indicator.gameObject.GetRectTransform(), newVisible);
            ++newVisible;
         }
      }
      totalVisibleIndicators = newVisible;
   }

   private JobUpgradePanelIndicatorViewModel GetIndicatorViewState(Job job, ResourceCollection resourceCollection, int upgradeIndex) {
      JobUpgradeViewModel upgradeViewModel = job.GetUpgradeViewModel(upgradeIndex);
      bool isUpgradeAvailable = IsUpgradeAvailable(job, resourceCollection, upgradeIndex, upgradeViewModel);
      bool isUpgradeVisible = IsUpgradeVisible(upgradeViewModel);

      return new JobUpgradePanelIndicatorViewModel(isUpgradeAvailable, isUpgradeVisible);
   }

   private bool IsUpgradeVisible(JobUpgradeViewModel upgradeViewModel) {
      // An upgrade is visible only when it is revealed and neither locked nor disabled.
      return upgradeViewModel.revealed && !upgradeViewModel.locked && !upgradeViewModel.disabled;
   }

   private bool IsUpgradeAvailable(Job job, ResourceCollection resourceCollection, int upgradeIndex, JobUpgradeViewModel upgradeViewModel) {
      // An upgrade is available when the job can level it with the given resources and it is not
      // already at its maximum.
      return job.CanLevelUpUpgrade(upgradeIndex, resourceCollection) && !upgradeViewModel.atMax;
   }
}

/// <summary>
/// Per-indicator state that is computed fresh on each update and passed by value.
/// </summary>
public struct JobUpgradePanelIndicatorViewModel {
   public bool isAvailable;

   public bool isVisible;

   public JobUpgradePanelIndicatorViewModel(bool isAvailable, bool isVisible) {
      this.isAvailable = isAvailable;
      this.isVisible = isVisible;
   }
}
