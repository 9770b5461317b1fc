/// <summary>
/// Panel layouts for a job; Ad is an alias of AdJob.
/// </summary>
public enum JobPanelMode {
    Manual,
    Automated,
    Choice,
    Simplified,
    AdJob,
    Prestige,
    Ad = AdJob
}
