/*
 * Drives a staged unlock chain gated by the lifetime total of one resource. Upgrade applies the
 * current tier once that total reaches the tier's cost. It runs each unlock, logs the tier's
 * message if any, shows a notification, then advances currentTier. ReplayUnlocks re-runs the
 * unlocks and log entries for every tier below currentTier, without notifications.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventUnlock {
    public string name;
    public ResourceType triggerResource;
    public EventUnlockTier[] tiers;
    /// <summary>
    /// Index of the next tier to apply. It starts at 0 and equals tiers.Length once all tiers are
    /// done, after which Upgrade and IsAvailable do nothing.
    /// </summary>
    public int currentTier;

    public EventUnlock(
        string name,
        ResourceType triggerResource,
        EventUnlockTier[] tiers
    ) {
        this.name = name;
        this.tiers = tiers;
        this.triggerResource = triggerResource;
    }

    public void Upgrade(ResourceCollection resourceCollection) {
        if(currentTier >= tiers.Length) return;
        if(IsAvailable(resourceCollection)) {
            EventUnlockTier tier = tiers[currentTier];
            for(int i = 0; i < tier.unlocks.Count; i++) {
                tier.unlocks[i].ApplyUnlock();
            }

            if(tier.logMessage != string.Empty) {
                string logReference = LogController.GetLogReference("EventUnlock", name, currentTier);
                LogController.GetInstance().AddLogMessage(tier.logMessage, logReference);
            }

            Main main = (Main)GameObject.FindObjectOfType(typeof(Main));
            // The notification duration is 11 while a battle is active and 8 otherwise.
            float time = main.combatViewController.IsBattleActive ? 11.0f : 8.0f;
            NotificationManager.GetInstance().AddMessage(tiers[currentTier].notificationMessage, time);

            currentTier++;
        }
    }

    public bool IsAvailable(ResourceCollection resourceCollection) {
        if(currentTier >= tiers.Length) return false;
        EventUnlockTier tier = tiers[currentTier];
        return resourceCollection.GetLifetimeResourceQuantity(triggerResource) >= tier.cost;
    }

    public void ReplayUnlocks() {
        for(int i = 0; i < currentTier; i++) {
            EventUnlockTier tier = tiers[i];
            if(tier != null) {
                if(tier.logMessage != string.Empty) {
                    string logReference = LogController.GetLogReference("EventUnlock", name, i);
                    LogController.GetInstance().AddLogMessage(tier.logMessage, logReference);
                }
                for(int j = 0; j < tier.unlocks.Count; j++) {
                    tier.unlocks[j].ApplyUnlock();
                }
            }
        }
    }
}

/// <summary>
/// Class for representing data about an event unlock,
/// including what to unlock and how much it costs to unlock the event
/// </summary>
public class EventUnlockTier {
    /// <summary>
    /// Compared with the lifetime quantity of the owner's trigger resource, not the current amount,
    /// so spending does not undo eligibility.
    /// </summary>
    public float cost;
    public List<ResearchUnlock> unlocks;
    public string notificationMessage;
    public string logMessage;

    public EventUnlockTier(
        float cost,
        List<ResearchUnlock> unlocks,
        string notificationMessage,
        string logMessage
    ) {
        this.cost = cost;
        this.unlocks = unlocks;
        this.notificationMessage = notificationMessage;
        this.logMessage = logMessage;
    }
}
