/// <summary>
/// How a boost window is placed: not at all, fixed, or random.
/// </summary>
public enum JobBoostType {
    None,
    Fixed,
    Random
}
