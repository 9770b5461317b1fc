/*
 * Research asset with a sort order, an unlock flag and ordered tiers. Each tier costs an amount of
 * a currency and can unlock a UI element, research, a job, a store or a stage. A tier also carries
 * notification, header, tier and log messages.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/ResearchData")]
public class ResearchData : ScriptableObject {
    public ResearchReference researchReference;
    public int sortPriority;
    public bool startUnlocked;
    public ResearchTierData[] tierData;
}

[Serializable]
public class ResearchTierData {
    [Header("Cost")]
    public float cost;
    public ResourceType currency;
    public bool unlockWithPreviousTier;

    [Header("Unlocks")]
    public JobRevealModule uiElementToUnlock;
    public ResourceType uiUnlockJob;
    public ResearchReference researchToUnlock;
    public ResourceType jobToUnlock;
    public SkillStoreData storeToUnlock;
    public BattleStageData stageToUnlock;

    [Header("Messages")]
    public string notificationMessage;
    public string researchMessageHeader;
    public string tierMessage;
    public string logMessage;
}
