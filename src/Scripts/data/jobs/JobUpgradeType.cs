/// <summary>
/// Kinds of job upgrade, from item cap to hybrid production.
/// </summary>
public enum JobUpgradeType {
    ItemCap,
    Production,
    WorkerCap,
    CapUpgrade,
    BoostProduction,
    BoostWidth,
    WorkerEfficiency,
    AutomationProduction,
    ProductionOutput,
    HybridProduction
}
