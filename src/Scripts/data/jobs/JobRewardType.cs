/// <summary>
/// What a boost rewards; PercentBonus is an alias of Time.
/// </summary>
public enum JobRewardType {
    Time,
    Volume,
    PercentBonus = Time
}
