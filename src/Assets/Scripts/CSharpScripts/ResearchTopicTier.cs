/*
 * Carries one tier of a research topic. It holds the cost and the currency it is paid in, whether
 * it unlocks automatically, its notification, header, tier and log texts, and the ResearchUnlock
 * actions it triggers. The unlocks list is stored as given, not copied.
 */
using System.Collections.Generic;

public class ResearchTopicTier {
    public float cost;
    public ResourceType currency;
    public bool autoUnlock;
    public string unlockNotificationMessage;
    public string unlockResearchHeader;
    public string tierMessage;
    public string logMessage;
    public List<ResearchUnlock> unlocks;

    public ResearchTopicTier(float cost, ResourceType currency, bool autoUnlock, List<ResearchUnlock> unlocks, string unlockNotificationMessage, string unlockResearchHeader, string tierMessage, string logMessage) {
        this.cost = cost;
        this.currency = currency;
        this.autoUnlock = autoUnlock;
        this.unlocks = unlocks;
        this.unlockNotificationMessage = unlockNotificationMessage;
        this.unlockResearchHeader = unlockResearchHeader;
        this.tierMessage = tierMessage;
        this.logMessage = logMessage;
    }
}
