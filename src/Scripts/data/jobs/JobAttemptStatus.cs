/// <summary>
/// Result of trying to start a job; the last three names alias earlier values.
/// </summary>
public enum JobAttemptStatus {
    Available,
    InsufficientResources,
    AtCap,
    AlreadyInProgress,
    PrestigeDeniedByAffordability,
    NoResources = InsufficientResources,
    Prestige = Available,
    PrestigeFail = PrestigeDeniedByAffordability
}
