/*
 * A research line made of ordered tiers. currentTier is the index of the next tier to buy and
 * equals tiers.Length once all are bought. Upgrade pays for the current tier unless it
 * auto-unlocks, applies its unlocks, notifies and logs, then keeps going while the following tiers
 * auto-unlock. ReplayUnlocks re-applies the effects of tiers already bought, such as after
 * LoadResearch sets currentTier, without charging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MonoBehaviours;

public class ResearchTopic {
    public string name;
    public ResearchReference reference;
    public bool unlocked;
    public int sortPriority;
    public ResearchTopicTier[] tiers;

    public int currentTier = 0;
    
    public ResearchTopic(string name, ResearchReference reference, ResearchTopicTier[] tiers, int sortPriority, bool unlocked = false) {
        this.name = name;
        this.tiers = tiers;
        this.unlocked = unlocked;
        this.sortPriority = sortPriority;
        this.reference = reference;
    }

    public bool IsComplete() {
        return currentTier >= tiers.Length;
    }
    
    public void Upgrade(ResourceCollection resourceCollection) {
        if (currentTier >= tiers.Length) {
            return;
        }
        ResearchTopicTier tier = tiers[currentTier];
        // The tier is bought if it is affordable or auto-unlocks; otherwise the call does nothing.
        if (resourceCollection[tier.currency] >= tier.cost || tier.autoUnlock) {
            for (int i = 0; i < tier.unlocks.Count; i++) {
                tier.unlocks[i].ApplyUnlock();
            }

            NotificationManager.GetInstance().AddMessage(tiers[currentTier].unlockNotificationMessage);

            if (!tier.autoUnlock) {
                // The cost is spent as a negative delta, which is clamped at zero and does not
                // reduce the lifetime total.
                resourceCollection.UpdateResourceQuantity(tier.currency, -tier.cost);
            }
            
            if (tier.logMessage != String.Empty) {
                string logReference = LogController.GetLogReference("Research", this.reference.ToString(), currentTier);
                LogController.GetInstance().AddLogMessage(tier.logMessage, logReference);
            }

            // The tier count rises before the analytics call, so buying tiers[0] reports tier 1.
            currentTier++;
            
            AnalyticsController.LogResearchPurchase(name, currentTier, tier.cost, tier.currency);

            // Recursion chains auto-unlock tiers, so buying tier 0 when tiers 1 and 2 both
            // auto-unlock advances three tiers in one call.
            if (currentTier < tiers.Length && tiers[currentTier].autoUnlock) {
                Upgrade(resourceCollection);
            }
            
        }
    }

    /// <summary>
    /// autoUnlock is ignored here, so an auto-unlock tier the player cannot afford reports as
    /// unavailable.
    /// </summary>
    public bool IsAvailable(ResourceCollection resourceCollection) {
        if (currentTier >= tiers.Length) {
            return false;
        }
        ResearchTopicTier tier = tiers[currentTier];
        return resourceCollection[tier.currency] >= tier.cost;
    }

    /// <summary>
    /// Collects headers only from tiers already bought (indices below currentTier) and skips empty
    /// ones.
    /// </summary>
    public string[] GetAvailableUnlockMessages() {
        List<string> availableMessages = new List<string>();
        for (int i = 0; i < currentTier; i++) {
            if (tiers[i].unlockResearchHeader == String.Empty) {
                continue;
            }
            availableMessages.Add(tiers[i].unlockResearchHeader);
        }

        return availableMessages.ToArray();
    }

    /// <summary>
    /// Replays logs and unlocks with no notification, payment or analytics, and skips null tiers.
    /// </summary>
    public void ReplayUnlocks() {
        for (int i = 0; i < currentTier; i++) {
            ResearchTopicTier tier = tiers[i];
            if (tier != null) {
                if (tier.logMessage != String.Empty) {
                    string logReference = LogController.GetLogReference("Research", this.reference.ToString(), i);
                    LogController.GetInstance().AddLogMessage(tier.logMessage, logReference);
                }
                for (int j = 0; j < tier.unlocks.Count; j++) {
                    tier.unlocks[j].ApplyUnlock();
                }
            }
        }
    }
}
