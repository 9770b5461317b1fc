/*
 * Asset holding tiers keyed to the lifetime total of one trigger resource. Each tier can unlock a
 * UI element, research, a job, a skill store or a battle stage, and can post a notification and a
 * log message.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/EventUnlockData")]
public class EventUnlockData : ScriptableObject {
    public ResourceType triggerResource;
    public EventUnlockTierData[] triggerTiers;
}

[Serializable]
public class EventUnlockTierData {
    [Header("Lifetime Total")]
    public float cost;

    [Header("Unlocks")]
    public JobRevealModule uiElementToUnlock;
    public ResourceType uiUnlockJob;
    public ResearchReference researchToUnlock;
    public ResourceType jobToUnlock;
    public SkillStoreData storeToUnlock;
    public BattleStageData stageToUnlock;

    [Header("Messages")]
    public string notificationMessage;
    public string logMessage;
}
