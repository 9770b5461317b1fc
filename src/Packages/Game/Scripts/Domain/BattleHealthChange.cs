/// <summary>
/// Outcome of a health update: unchanged, healed or damaged.
/// </summary>
public enum BattleHealthChange
{
    None,
    Healed,
    Damaged
}
