/// <summary>
/// Whether a skill acts at once or over time.
/// </summary>
public enum SkillBehaviour
{
    Instant,
    OverTime
}
