using System;
using System.Collections.Generic;

/// <summary>
/// View model to communicate data about a job to the UI for JobStatsRow
/// </summary>
/// <remarks>
/// This class aggregates the logic associated with interfacing a Job to a UI via strings-only typed elements, 
/// allowing the View Controller object to focus more on handling events and communicating to the UI instead of how to read information from the job.
/// This class is a data class.
/// </remarks>
public class JobStatsViewModel {
	public List<JobStatViewModel> statsViewModels;

	/// <summary>
	/// Eight stats in a fixed order. Column 0 holds cap, time and volume, column 1 the worker
	/// stats, and column 2 the boost.
	/// </summary>
	public JobStatsViewModel(Job job, ResourceCollection resourceCollection) {
		statsViewModels = new List<JobStatViewModel>();
		// job.statHidden must hold a key for every stat type used here, or the constructor throws.
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.ItemCap,
			job.GetItemCap(resourceCollection).ToString(),
			column: 0
		));
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.ProductionTime,
			Math.Round(job.GetBaseProductionRate(), 2) + "s",
			column: 0
		));
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.ProductionVolume,
			job.GetProductionOutput().ToString(),
			column: 0
		));
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.WorkerCap,
			job.GetWorkerCap().ToString(),
			column: 1,
			disabled: !job.hasWorkers
		));
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.AutomationRate,
			Math.Round(job.GetAutomationProductionModifier(), 2) + "/s",
			column: 1,
			disabled: !job.hasWorkers
		));
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.WorkerEfficiency,
			Math.Round(job.GetWorkerEfficiency() * 100, 2) + "%",
			column: 1,
			disabled: !job.hasWorkers
		));
		// PercentBonus 0.25 shows "25%". Other reward types show 1.5 as "1.5x".
		string boostEffect = job.boostData.rewardType == JobRewardType.PercentBonus
			? Math.Round(job.GetBoostEffect() * 100, 2) + "%"
			: Math.Round(job.GetBoostEffect(), 2) + "x";
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.BoostEffect,
			boostEffect,
			2,
			disabled: job.boostData.type == JobBoostType.None
		));
		statsViewModels.Add(new JobStatViewModel(
			job.statHidden,
			JobStatType.BoostDifficulty,
			Math.Round(job.GetBoostIndicator()[1] * 100, 2) + "%",
			column: 2,
			disabled: job.boostData.type == JobBoostType.None
		));
	}

	/// <summary>
	/// Represents a view of a Job's stats to the view model,
	/// allowing view controllers to easily communicate job stats
	/// to the UI without understanding read operations on a job.
	/// </summary>
	public class JobStatViewModel {
		public JobStatType statType;
		public string statName;
		public string statValue;
		/// <summary>
		/// 0, 1, or 2
		/// Specifies which column to put the statType in
		/// Because of the tight UX in a mobile app,
		/// I wanted to dock these to their own column instead of
		/// letting the layout be fully fluid.
		/// </summary>
		public int column;
		public bool hidden;
		public bool disabled;

		public JobStatViewModel(Dictionary<JobStatType, bool> statHidden, JobStatType statType, string statValue, int column, bool disabled = false) {
			this.statType = statType;
			this.statName = JobStatName.GetName(statType);
			this.statValue = statValue;
			this.column = column;
			// The indexer throws KeyNotFoundException when statType is missing from statHidden.
			this.hidden = statHidden[statType];
			this.disabled = disabled;
		}
	}
}
