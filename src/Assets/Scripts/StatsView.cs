/*
 * Creates one StatView per job stat from a prefab, keyed by stat type, then refreshes their values
 * and lays them out in three columns of the container. UpdateView does nothing while the view is
 * hidden unless it is forced, and each time it runs it repositions every enabled stat.
 */
using System.Collections.Generic;

using Game.Extensions;
using UnityEngine;

public class StatsView : MonoBehaviour {

	private const int COLUMNS = 3;
	private const float ROW_SPACING = 4f;

	public GameObject statViewPrefab;
	public RectTransform statsContainer;

	public Dictionary<JobStatType, StatView> stats;

	public void Initialize(JobStatsViewModel vm) {
		// A stat type that appears twice in the view model makes Add throw.
		stats = new Dictionary<JobStatType, StatView>();
		for (int i = 0; i < vm.statsViewModels.Count; i++) {
			JobStatsViewModel.JobStatViewModel statViewModel = vm.statsViewModels[i];
			StatView statView = statViewPrefab.InstantiatePrefab<StatView>(statViewModel.statName, statsContainer);
			stats.Add(statViewModel.statType, statView);
		}
		// Forced, so the new views get their first values even if the panel is inactive.
		UpdateView(vm, true);
	}

	public void UpdateView(JobStatsViewModel vm, bool force) {
		if (!force && !gameObject.activeInHierarchy) {
			return;
		}

		for (int i = 0; i < vm.statsViewModels.Count; i++) {
			JobStatsViewModel.JobStatViewModel statViewModel = vm.statsViewModels[i];
			StatView statView = stats[statViewModel.statType];
			if (statViewModel.disabled) {
				statView.gameObject.SetActive(false);
			}
			else if (force || !statView.gameObject.activeSelf) {
				statView.Initialize(statViewModel.statName, statViewModel.statValue, statViewModel.hidden);
			}
			else {
				statView.UpdateValue(statViewModel.hidden, statViewModel.statName, statViewModel.statValue);
			}
		}

		PositionStatViews(vm);
	}

	private void PositionStatViews(JobStatsViewModel vm) {
		// Separate row counters let each column stack its stats downward independently.
		int[] rowsInColumn = new int[COLUMNS];
		StatView[] lastInColumn = new StatView[COLUMNS];
		float columnWidth = statsContainer.rect.width / COLUMNS;

		for (int i = 0; i < vm.statsViewModels.Count; i++) {
			JobStatsViewModel.JobStatViewModel statViewModel = vm.statsViewModels[i];
			if (statViewModel.disabled) {
				continue;
			}

			StatView statView = stats[statViewModel.statType];
			RectTransform statViewRT = statView.gameObject.GetRectTransform();
			// The column comes from the view model and must be 0 to 2, or these arrays overflow.
			int column = statViewModel.column;

			statViewRT.SetAnchoredPositionX(column * columnWidth);
			// Each row sits one row height plus 4 units lower: the third stat in a column of
			// 30-unit rows is placed at y = -2 × 34 = -68.
			statViewRT.SetAnchoredPositionY(-rowsInColumn[column] * (statViewRT.rect.height + ROW_SPACING));
			statView.SetBorderVisibility(true);

			lastInColumn[column] = statView;
			rowsInColumn[column]++;
		}

		// the border divides a stat from the one below it
		for (int column = 0; column < COLUMNS; column++) {
			if (lastInColumn[column] != null) {
				lastInColumn[column].SetBorderVisibility(false);
			}
		}
	}
}
