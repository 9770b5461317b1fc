/// <summary>
/// Contract for anything that applies its own unlock effect on ApplyUnlock.
/// </summary>
public interface ResearchUnlock {
    void ApplyUnlock();
}
