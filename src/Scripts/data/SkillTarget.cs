/// <summary>
/// Who a skill targets; Player is an alias of Self.
/// </summary>
public enum SkillTarget
{
    Self,
    Opponent,
    Player = Self
}
