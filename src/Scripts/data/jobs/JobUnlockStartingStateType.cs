/// <summary>
/// A module's starting state: hidden, revealed, or unlocked.
/// </summary>
public enum JobUnlockStartingStateType {
    Hidden,
    Revealed,
    Unlocked
}
