/// <summary>
/// Direction in which a job value moves, or None.
/// </summary>
public enum JobTrend {
    None,
    Increasing,
    Decreasing,
    Flat
}
