/*
 * When applied, sets the boost flag on the job for one resource and rebuilds that job's stats view
 * from the scene Main object's resource collection. It keeps the job dictionary it was given, so
 * it sees jobs added later.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ResearchUnlockBoost : ResearchUnlock {
    private Dictionary<ResourceType, Job> jobsByResource;
    private ResourceType resourceType;
    private Dictionary<ResourceType, ResearchTopic> researchDict;
    private ResourceType researchTopicItem;
    
    public ResearchUnlockBoost(Dictionary<ResourceType, Job> jobsByResource, ResourceType resourceType) {
        this.jobsByResource = jobsByResource;
        this.resourceType = resourceType;
    }
    
    public void ApplyUnlock() {
        // Expects the resource to have a job; this lookup is unguarded and throws
        // KeyNotFoundException otherwise.
        Job job = jobsByResource[resourceType];
        Main main = (Main)UnityEngine.Object.FindObjectOfType(typeof(Main));
        job.boostUnlocked = true;
        job.RegenerateStatsViewModel(main.resourceCollection);
        if (researchTopicItem != ResourceType.None) {
            if (researchDict.ContainsKey(researchTopicItem)) {
                ResearchTopic topic = researchDict[researchTopicItem];
                topic.unlocked = true;
            }
        }
    }
}
