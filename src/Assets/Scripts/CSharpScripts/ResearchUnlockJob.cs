/*
 * When applied, unlocks the job for one resource if the shared job dictionary has one, then has
 * the tab view recalculate from every job.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResearchUnlockJob : ResearchUnlock {
    private Dictionary<ResourceType, Job> jobsByResource;
    private ResourceType resourceType;

    public ResearchUnlockJob(Dictionary<ResourceType, Job> jobsByResource, ResourceType resourceType) {
        this.jobsByResource = jobsByResource;
        this.resourceType = resourceType;
    }

    public void ApplyUnlock() {
        Main main = (Main)UnityEngine.Object.FindObjectOfType(typeof(Main));
        if (jobsByResource.ContainsKey(resourceType)) {
            Job job = jobsByResource[resourceType];
            job.UnlockJob();
            main.tabsView.RecalculateTabs(new List<Job>(jobsByResource.Values));
        }
        // Set even when no job matched, so Main recalculates positions after every application.
        main.recalculatePositionsDirtyFlag = true;
    }

}
