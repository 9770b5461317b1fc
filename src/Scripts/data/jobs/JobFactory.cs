/*
 * Builds a Job for an item from reference data, or returns null when the item has no job data.
 * Requirements come from the input items, and the reward always has quantity 1. The Details and
 * Workers module states are added before any stat refresh, because those methods index both
 * entries. The Main instance is located once and cached, then job settings are copied over and the
 * panel mode is chosen.
 */
using System.Collections.Generic;
using UnityEngine;

public static class JobFactory {
    /// <summary>
    /// Found with FindObjectOfType on first use and reused for every later job.
    /// </summary>
    private static Main main;

    public static Job GetJobForItem(ResourceType item,
                                    Dictionary<ResourceType, Job> jobsByResource,
                                    ResourceCollection resourceCollection) {
        List<JobRequirement> requirements = new List<JobRequirement>();
        var jobData = ReferenceDataManager.GetJobData(item);
        if (jobData == null) {
            return null;
        }
        var jobUnlockData = jobData.jobUnlockData;
        for (var i = 0; i < jobData.inputItems.Count; i++) {
            var input = jobData.inputItems[i];
            var requirement = new JobRequirement(input.item, input.quantity);
            requirements.Add(requirement);
        }
        var job = new Job(jobData.name, requirements, new JobReward(jobData.outputItem, 1.0f), jobData.baseTime,
            jobData.jobBoostData, jobData.jobUpgradeSet, jobsByResource, resourceCollection, jobData.startUnlocked);
        job.jobModuleStates.Add(JobUnlockModule.Details,
            new JobModuleState(JobUnlockModule.Details,
                jobUnlockData.detailedDisplayFixItem.quantity,
                jobUnlockData.detailedDisplayFixItem.item,
                jobUnlockData.startingStates.details));
        job.jobModuleStates.Add(JobUnlockModule.Workers,
            new JobModuleState(JobUnlockModule.Workers,
                jobUnlockData.automationFixItem.quantity,
                jobUnlockData.automationFixItem.item,
                jobUnlockData.startingStates.automation));
        if (main == null) {
            main = (Main) Object.FindObjectOfType(typeof(Main));
        }

        // Shows the worker inventory label once any unlocked job has non-hidden automation.
        if (job.unlocked && !main.workerInventoryLabel.gameObject.activeSelf &&
            jobUnlockData.startingStates.automation != JobUnlockStartingStateType.Hidden) {
            main.workerInventoryLabel.gameObject.SetActive(true);
        }

        job.boostUnlocked = jobUnlockData.startingStates.boost == JobUnlockStartingStateType.Unlocked;
        job.panelSortPriority = jobData.panelSortPriority;
        job.gamePage = jobData.gamePage;
        job.baseWorkerCap = jobData.baseWorkerCap;
        job.hasWorkers = jobData.hasWorkers;
        job.hasDetails = jobData.hasDetails;
        job.baseWorkerEfficiency = jobData.baseWorkerEfficiency;
        job.baseAutomationRate = jobData.baseRate;
        job.productionTab = jobData.productionTab;

        job.workersRevealed = jobUnlockData.startingStates.automation != JobUnlockStartingStateType.Hidden;
        if (job.workersRevealed) {
            // Must come after the module states are added, because it rebuilds the stats, which
            // index the Workers entry.
            job.RevealWorkers(resourceCollection);
        }
        job.RefreshStatVisbility(resourceCollection);
        job.statsViewModel = new JobStatsViewModel(job, resourceCollection);
        // Later assignments win, so Prestige overrides Ad, Ad overrides Simplified, and otherwise
        // the default mode stays.
        job.mode = jobData.isSimplified ? JobPanelMode.Simplified : job.mode;
        job.mode = jobData.isAdJob ? JobPanelMode.Ad : job.mode;
        job.mode = jobData.isPrestigeJob ? JobPanelMode.Prestige : job.mode;
        job.colorData = jobData.colorData;
        job.main = main;
        return job;
    }
}
