/// <summary>
/// Job modules that can be unlocked: details and workers.
/// </summary>
public enum JobUnlockModule {
    Details,
    Workers
}
