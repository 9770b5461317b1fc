using System.Collections.Generic;

/// <summary>
/// Convenience class to hold display names for job stats
/// </summary>
/// <remarks>
/// At the moment there is only a single method in the class
/// we may not need all of this infrastructure to get the names- maybe end up refactoring.
/// </remarks>
public static class JobStatName {
	private static Dictionary<JobStatType, string> names;

	static JobStatName() {
		names = new Dictionary<JobStatType, string>();
		names[JobStatType.ItemCap] = "Item Cap";
		names[JobStatType.ProductionTime] = "Production Time";
		names[JobStatType.ProductionVolume] = "Production Volume";
		names[JobStatType.WorkerCap] = "Worker Cap";
		names[JobStatType.AutomationRate] = "Automation Rate";
		names[JobStatType.WorkerEfficiency] = "Worker Efficiency";
		names[JobStatType.BoostEffect] = "Boost Effect";
		// BoostDifficulty is shown as "Boost Size", not a name derived from the enum.
		names[JobStatType.BoostDifficulty] = "Boost Size";
	}

	public static string GetName(JobStatType type) {
		// The indexer throws KeyNotFoundException for any JobStatType not listed above, so every
		// new enum value needs a name here.
		return names[type];
	}
}
