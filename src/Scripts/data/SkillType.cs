/// <summary>
/// Kinds of skill effect, such as damage, healing and shield changes, plus interrupt.
/// </summary>
public enum SkillType
{
    Damage,
    Heal,
    Interrupt,
    PenetratingDamage,
    ShieldDamage,
    ShieldHeal
}
