/*
 * When applied, reveals the piece of interface chosen by jobRevealModule. The skill slot, combat
 * and log buttons, nav menu and battle tabs act on the scene's Main object alone. Workers, Details
 * and each upgrade module act on the job for resourceType, found in the job dictionary given at
 * construction, and only write a debug message when that job is missing. Enum values with no case
 * do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResearchUnlockUI : ResearchUnlock {
    Dictionary<ResourceType, Job> jobsByResource;
    private ResourceType resourceType;
    /// <summary>
    /// Public, so it can be changed after construction; ApplyUnlock reads it on each call.
    /// </summary>
    public JobRevealModule jobRevealModule;

    public ResearchUnlockUI(Dictionary<ResourceType, Job> jobsByResource, ResourceType resourceType, JobRevealModule jobRevealModule) {
        this.jobRevealModule = jobRevealModule;
        this.jobsByResource = jobsByResource;
        this.resourceType = resourceType;
    }

    public void ApplyUnlock() {
        Main main = (Main)UnityEngine.Object.FindObjectOfType(typeof(Main));
        switch (jobRevealModule) {
            case JobRevealModule.SkillSlot:
                main.UnlockSlot();
                break;
            // Besides enabling the combat page button, records the unlock with analytics.
            case JobRevealModule.Combat:
                AnalyticsController.LogCombatUnlock();
                main.navMenu.SetButtonStatus(GamePage.Combat, true);
                break;
            case JobRevealModule.Loadout:
                main.battleTabsView.UnlockTab(BattleTab.Loadout);
                break;
            case JobRevealModule.Equipment:
                main.battleTabsView.UnlockTab(BattleTab.Equipment);
                break;
            case JobRevealModule.Stats:
                main.battleTabsView.UnlockTab(BattleTab.Stats);
                break;
            case JobRevealModule.Log:
                main.navMenu.SetButtonStatus(GamePage.Log, true);
                break;
            // Activates the whole navigation menu object instead of a single button.
            case JobRevealModule.NavMenu:
                main.navMenu.gameObject.SetActive(true);
                break;
            case JobRevealModule.Workers:
                RevealWorkers(main);
                break;
            case JobRevealModule.Details:
                RevealDetails();
                break;
            // Each upgrade case maps to the JobUpgradeType of the same name and reveals it on the
            // one job.
            case JobRevealModule.ItemCap:
                RevealModule(JobUpgradeType.ItemCap);
                break;
            case JobRevealModule.WorkerCap:
                RevealModule(JobUpgradeType.WorkerCap);
                break;
            case JobRevealModule.Production:
                RevealModule(JobUpgradeType.Production);
                break;
            case JobRevealModule.CapUpgrade:
                RevealModule(JobUpgradeType.CapUpgrade);
                break;
            case JobRevealModule.BoostProduction:
                RevealModule(JobUpgradeType.BoostProduction);
                break;
            case JobRevealModule.BoostWidth:
                RevealModule(JobUpgradeType.BoostWidth);
                break;
            case JobRevealModule.WorkerEfficiency:
                RevealModule(JobUpgradeType.WorkerEfficiency);
                break;
            case JobRevealModule.AutomationProduction:
                RevealModule(JobUpgradeType.AutomationProduction);
                break; 
            case JobRevealModule.ProductionOutput:
                RevealModule(JobUpgradeType.ProductionOutput);
                break; 
            case JobRevealModule.HybridProduction:
                RevealModule(JobUpgradeType.HybridProduction);
                break;
        }
    }

    /// <summary>
    /// Shows Main's worker inventory label and sets its flag before the job reveals its workers
    /// from Main's resource collection.
    /// </summary>
    private void RevealWorkers(Main main) {
        if (jobsByResource.ContainsKey(resourceType)) {
            Job job = jobsByResource[resourceType];
            main.workerInventoryLabel.gameObject.SetActive(true);
            main.showInventoryLabel = true;
            job.RevealWorkers(main.resourceCollection);
        } else {
            Debug.Log("Attempted to Unlock Details, but UI Unlock Job not defined!");
        }
    }

    void RevealDetails() {
        if (jobsByResource.ContainsKey(resourceType)) {
            Job job = jobsByResource[resourceType];
            job.RevealDetails();
        } else {
            Debug.Log("Attempted to Unlock Details, but UI Unlock Job not defined!");
        }
    }

    /// <summary>
    /// Shared by all upgrade-module cases. If the job is missing from the dictionary, only a debug
    /// message is written.
    /// </summary>
    void RevealModule(JobUpgradeType upgradeType) {
        if (jobsByResource.ContainsKey(resourceType)) {
            Job job = jobsByResource[resourceType];
            job.RevealUpgrade(upgradeType);
        } else {
            Debug.Log("Attempted to Unlock Details, but UI Unlock Job not defined!");
        }
    }

}
