/// <summary>
/// The four tabs that a battle screen switches between.
/// </summary>
public enum BattleTab
{
    Battle,
    Loadout,
    Equipment,
    Stats
}
