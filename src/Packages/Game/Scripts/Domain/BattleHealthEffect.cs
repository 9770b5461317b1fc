/// <summary>
/// Which pool an effect reaches: health, shield, or both.
/// </summary>
public enum BattleHealthEffect
{
    Health,
    Shield,
    All
}
