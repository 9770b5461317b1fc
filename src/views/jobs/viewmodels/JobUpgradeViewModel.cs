/*
 * Flattens a JobUpgrade into display strings and flags for one upgrade row, formatting the next
 * effect increment according to the upgrade type.
 */
using System;

/// <summary>
/// View model to deliver data how to a JobUpgradeRow to represent a JobUpgrade
/// </summary>
/// <remarks>
/// Helps separate concerns of view delivery and calculation by centralizing data mutation.
/// </remarks>
public struct JobUpgradeViewModel {
	public string displayName;
	public string subtitle;
	public string effect;
	public float level;
	public string cost;
	public float cap;
	public bool locked;
	public bool revealed;
	public bool disabled;
	public bool atMax;

	public JobUpgradeViewModel(JobUpgrade jobUpgrade, bool workersRevealed) {
		this.effect = GetFormattedEffectValue(jobUpgrade, workersRevealed);
		this.level = jobUpgrade.Level;
		// Cost reads like "12.35x " followed by the item name, with the cost rounded to two
		// decimals.
		this.cost = Math.Round(jobUpgrade.UpgradeCost, 2) + "x " + ReferenceDataManager.GetNameForItem(jobUpgrade.upgradeResource);
		this.cap = jobUpgrade.MaxLevel;
		this.locked = jobUpgrade.Locked;
		this.revealed = jobUpgrade.Revealed;
		this.atMax = jobUpgrade.AtMaxLevel;
		this.displayName = jobUpgrade.DisplayName;
		this.subtitle = jobUpgrade.Subtitle;
		this.disabled = jobUpgrade.Disabled;
	}

	/// <summary>
	/// Example increments: 0.05 for WorkerEfficiency gives "5%". 2 for HybridProduction gives "2s
	/// &amp; 0.5/s" when workers are revealed, else "2s". 4 for AutomationProduction gives "0.25",
	/// the reciprocal.
	/// </summary>
	private static string GetFormattedEffectValue(JobUpgrade jobUpgrade, bool workersRevealed) {
		float increment = jobUpgrade.NextEffectIncrement;
		switch (jobUpgrade.UpgradeType) {
			case JobUpgradeType.BoostWidth:
			case JobUpgradeType.WorkerEfficiency:
				return Math.Round((increment * 100), 2) + "%";
			case JobUpgradeType.BoostProduction:
				return Math.Round(increment, 2) + "x";
			case JobUpgradeType.HybridProduction:
				return (workersRevealed) ? Math.Round(increment, 2) + "s & " + Math.Round(1 / increment, 2) + "/s" : Math.Round(increment, 2) + "s";
			case JobUpgradeType.AutomationProduction:
				return "" + Math.Round(1 / increment, 2);
			default:
				return "" + Math.Round(increment, 2);
		}
	}
}
