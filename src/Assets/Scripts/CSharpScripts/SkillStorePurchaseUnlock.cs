/*
 * Turns a skill store entry's unlock settings into ResearchUnlock actions once, at construction,
 * and then runs them, writes the log entry and posts the notification through three separate
 * calls. Each field that is not None adds one action: a UI reveal, then a research topic, then a
 * job. Unlock applies them in that order.
 */
using System.Collections.Generic;

/// <summary>
/// The unlocks of a purchased skill store entry, applied through the same ResearchUnlock classes
/// that research topics and event unlocks use.
/// </summary>
public class SkillStorePurchaseUnlock {
    private const string LOG_SOURCE = "SkillStore";

    private SkillStoreUnlocks unlocks;
    private List<ResearchUnlock> researchUnlocks;

    public SkillStorePurchaseUnlock(SkillStoreUnlocks unlocks, Dictionary<ResourceType, Job> jobsByResource, Dictionary<ResearchReference, ResearchTopic> researchTopicsByReference) {
        this.unlocks = unlocks;
        this.researchUnlocks = new List<ResearchUnlock>();

        // None means no UI reveal. The Boost module gets its own unlock class, and every other
        // module uses the generic UI unlock.
        if (unlocks.uiElementToUnlock != JobRevealModule.None) {
            if (unlocks.uiElementToUnlock == JobRevealModule.Boost)
                researchUnlocks.Add(new ResearchUnlockBoost(jobsByResource, unlocks.uiUnlockJob));
            else
                researchUnlocks.Add(new ResearchUnlockUI(jobsByResource, unlocks.uiUnlockJob, unlocks.uiElementToUnlock));
        }

        if (unlocks.researchToUnlock != ResearchReference.None) {
            researchUnlocks.Add(new ResearchUnlockResearch(unlocks.researchToUnlock, researchTopicsByReference));
        }

        if (unlocks.jobToUnlock != ResourceType.None) {
            researchUnlocks.Add(new ResearchUnlockJob(jobsByResource, unlocks.jobToUnlock));
        }
    }

    public void Unlock() {
        for (int i = 0; i < researchUnlocks.Count; i++) {
            researchUnlocks[i].ApplyUnlock();
        }
    }

    public void AddLogs(string skillName) {
        // An empty message writes no log. The reference combines the fixed "SkillStore" source,
        // the skill name and index 0.
        if (!string.IsNullOrEmpty(unlocks.logMessage)) {
            string logReference = LogController.GetLogReference(LOG_SOURCE, skillName, 0);
            LogController.GetInstance().AddLogMessage(unlocks.logMessage, logReference);
        }
    }

    public void PlayNotifications() {
        // With an empty notification message, nothing is queued.
        if (!string.IsNullOrEmpty(unlocks.notificationMessage)) {
            NotificationManager.GetInstance().AddMessage(unlocks.notificationMessage);
        }
    }
}
