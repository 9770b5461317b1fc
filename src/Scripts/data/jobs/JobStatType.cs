/// <summary>
/// Kinds of job statistic, from item cap to boost difficulty.
/// </summary>
public enum JobStatType {
    ItemCap,
    ProductionTime,
    ProductionVolume,
    WorkerCap,
    AutomationRate,
    WorkerEfficiency,
    BoostEffect,
    BoostDifficulty
}
