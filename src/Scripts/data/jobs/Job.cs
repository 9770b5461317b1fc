/*
 * Models one production job that consumes its requirement resources and adds its reward resource,
 * with upgrade slots, two unlockable modules (Details and Workers), a timing boost and a looping
 * hum sound. DoJob is the per-frame driver. It does nothing in Prestige or Simplified mode. In
 * Automated mode it converts inputs into output every tick, scaled by deltaTime, automation rate
 * and worker effect. Otherwise it runs a manual cycle: requirements are deducted once at the
 * start, time accumulates until the production time is reached, then the output is granted and the
 * cycle and boost state reset. An upgrade's effect replaces the base value only once its level is
 * above zero, and the stats view model is rebuilt after upgrades, module unlocks and completed
 * cycles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Job {
    /// <summary>
    /// Assigned by JobFactory after construction. UpdateWorkers and DoJob call ChangeHumControl on
    /// it, so it must be set before those run.
    /// </summary>
    public Main main;
    string name;
    /// <summary>
    /// Created empty by the constructor and filled with the Details and Workers entries by
    /// JobFactory. RefreshStatVisbility, IsModuleUnlocked and the module methods index it directly,
    /// so a missing entry throws KeyNotFoundException.
    /// </summary>
    public Dictionary<JobUnlockModule, JobModuleState> jobModuleStates;
    public List<JobRequirement> requirements;
    /// <summary>
    /// Built with Add in the constructor, so two requirements naming the same resource throw
    /// ArgumentException.
    /// </summary>
    public Dictionary<ResourceType, JobRequirement> requirementsDict;
    public JobReward reward;
    /// <summary>
    /// Base seconds per manual cycle, used when neither the hybrid nor the production upgrade has a
    /// level.
    /// </summary>
    float jobTime;
    /// <summary>
    /// Seconds elapsed in the current manual cycle. It is reset to 0 on completion, and a
    /// successful time boost adds to it.
    /// </summary>
    public float time;
    public int panelSortPriority;
    public GamePage gamePage;
    public ProductionTab productionTab;

    // work
    public float workers;
    // job
    public bool jobStarted;
    /// <summary>
    /// Set when DoJob receives a jobIntent equal to the reward resource. A Manual-mode job only
    /// starts while this is set, and it is cleared when the start fails or the cycle completes.
    /// </summary>
    public bool manualJobStart;
    public bool unlocked;
    public bool boostUnlocked;
    public JobBoostData boostData;
    /// <summary>
    /// Limits the boost to one attempt per cycle, including misses. It is cleared when the cycle
    /// completes.
    /// </summary>
    public bool boostAttemptedForCycle;
    /// <summary>
    /// Set by a successful boost whose reward type is not Time. GetProductionOutput then multiplies
    /// this cycle's output by the boost effect.
    /// </summary>
    public bool boostVolumeBoost;
    /// <summary>
    /// Every upgrade slot in data order, disabled ones included. The index is the slot id used for
    /// save data and view models. The typed fields below hold the last enabled upgrade of each
    /// type.
    /// </summary>
    JobUpgrade[] jobUpgrades;
    JobUpgrade productionUpgrade;
    JobUpgrade itemCapUpgrade;
    JobUpgrade workerCapUpgrade;
    JobUpgrade workerEfficiencyUpgrade;
    JobUpgrade boostProduction;
    JobUpgrade boostWidth;
    JobUpgrade automationProductionUpgrade;
    JobUpgrade productionOutputUpgrade;
    JobUpgrade hybridProductionUpgrade;
	/// <summary>
	/// Used by GetWorkerCap and GetWorkerEfficiency while the matching upgrade is missing or at
	/// level 0.
	/// </summary>
	public float baseWorkerCap;
	public float baseWorkerEfficiency;
    public bool hasDetails;
    public bool hasWorkers;
    public bool workersRevealed;
    public bool detailsRevealed;
    /// <summary>
    /// When false, the hum is ducked toward DUCKED_JOB_HUM_VOLUME and the completion sound plays at
    /// DUCKED_JOB_COMPLETE_VOLUME.
    /// </summary>
    public bool visible;
    /// <summary>
    /// While set, the hum fades out in DoJob. Manual mode clears it every tick.
    /// </summary>
    public bool muted;
    /// <summary>
    /// Forces the hum volume to 0 in DoJob whenever the job is not muted.
    /// </summary>
    public bool inCombat;

    const float DEFAULT_JOB_COMPLETE_VOLUME = 0.8f;
    const float DUCKED_JOB_COMPLETE_VOLUME = 0.1f;
    const float DUCKED_JOB_HUM_VOLUME = 0.3f;

	// job sound
	AudioSource humSound;
    /// <summary>
    /// Automation multiplier used when neither the hybrid nor the automation production upgrade has
    /// a level.
    /// </summary>
    public float baseAutomationRate;

    // mode
    public JobPanelMode mode;

    // stats
    public AverageBuffer productionAverage;
    public JobStatsViewModel statsViewModel;
    public Dictionary<JobStatType, bool> statHidden = new Dictionary<JobStatType, bool> {};
    /// <summary>
    /// Filled by CanAutomateJob and read per requirement. Keys are the JobRequirement objects
    /// themselves, not resources.
    /// </summary>
    public Dictionary<JobRequirement, bool> automationRequirementAvailable = new Dictionary<JobRequirement, bool> {};
    /// <summary>
    /// Filled by CanDoJob for every requirement on each check, with the same keys as
    /// automationRequirementAvailable.
    /// </summary>
    public Dictionary<JobRequirement, bool> manualRequirementAvailable = new Dictionary<JobRequirement, bool> {};

    // colors
    public JobCustomColorData colorData;
    /// <summary>
    /// Initialised to the reward resource's current quantity in the constructor.
    /// </summary>
    public float lastUpdateValue;
    public JobTrend jobTrend;

    public Job(
        string name,
        List<JobRequirement> requirements,
        JobReward reward,
        float jobTime,
        JobBoostData boostData,
        JobUpgradeData[] jobUpgradeData,
        Dictionary<ResourceType, Job> jobsByResource,
        ResourceCollection resourceCollection,
        bool unlocked = false) {
        requirementsDict = new Dictionary<ResourceType, JobRequirement> { };
        jobModuleStates = new Dictionary<JobUnlockModule, JobModuleState>() {};
        this.name = name;
        this.requirements = requirements;
        this.reward = reward;
        this.jobTime = jobTime;
        this.unlocked = unlocked;
        this.boostData = boostData;
        // Seeds the first boost target so GetBoostIndicator has a current boost before the first
        // cycle.
        boostData.GenerateNextBoost();
        for (int i = 0; i < requirements.Count; i++) {
            requirementsDict.Add(requirements[i].Resource, requirements[i]);
            // Both availability maps start false for every requirement until a check runs.
            automationRequirementAvailable.Add(requirements[i], false);
            manualRequirementAvailable.Add(requirements[i], false);
        }
        jobUpgrades = new JobUpgrade[jobUpgradeData.Length];
        for (int i = 0; i < jobUpgradeData.Length; i++) {
            JobUpgradeData upgradedata = jobUpgradeData[i];
            jobUpgrades[i] = new JobUpgrade(upgradedata, jobsByResource, this.reward.Resource);
            // A disabled upgrade still occupies its slot (saved, revealed, listed) but never
            // becomes an effect source. If two enabled upgrades share a type, the later one wins.
            if (!upgradedata.disabled) {
                switch (upgradedata.upgradeType) {
                    case JobUpgradeType.Production:
                        productionUpgrade = jobUpgrades[i];
                        break;
                    case JobUpgradeType.ItemCap:
                        itemCapUpgrade = jobUpgrades[i];
                        break;
                    case JobUpgradeType.WorkerCap:
                        workerCapUpgrade = jobUpgrades[i];
                        break;
                    case JobUpgradeType.BoostProduction:
                        boostProduction = jobUpgrades[i];
                        break;
                    case JobUpgradeType.BoostWidth:
                        boostWidth = jobUpgrades[i];
                        break;
                    case JobUpgradeType.WorkerEfficiency:
                        workerEfficiencyUpgrade = jobUpgrades[i];
                        break;
                    case JobUpgradeType.AutomationProduction:
                        automationProductionUpgrade = jobUpgrades[i];
                        break;
                    case JobUpgradeType.ProductionOutput:
                        productionOutputUpgrade = jobUpgrades[i];
                        break;
                    case JobUpgradeType.HybridProduction:
                        hybridProductionUpgrade = jobUpgrades[i];
                        break;
                }
            }
        }
        productionAverage = new AverageBuffer(16);
        // Snapshot of the reward stock at the moment the job is built.
        lastUpdateValue = resourceCollection[this.reward.Resource];
    }

    // public accessors

    public string Name {
        get {
            return name;
        }
    }

    public float Workers {
        get {
            return workers;
        }
    }

    public void RefreshStatVisbility(ResourceCollection resourceCollection) {
        // Counts as zero unless some of the reward has ever been held, so production stats stay
        // hidden until the first item exists.
        bool lifetimeMaxIsZero = !(resourceCollection.GetLifetimeResourceQuantity(reward.Resource) > 0);
        statHidden[JobStatType.ItemCap] = false;
        statHidden[JobStatType.ProductionTime] = lifetimeMaxIsZero;
        statHidden[JobStatType.ProductionVolume] = lifetimeMaxIsZero;
        // Worker-related stats need both the Workers module unlocked and the workers revealed.
        statHidden[JobStatType.WorkerCap] = !(jobModuleStates[JobUnlockModule.Workers].unlocked && workersRevealed);
        statHidden[JobStatType.AutomationRate] = !(jobModuleStates[JobUnlockModule.Workers].unlocked && workersRevealed);
        statHidden[JobStatType.WorkerEfficiency] = !(jobModuleStates[JobUnlockModule.Workers].unlocked && workersRevealed);
        statHidden[JobStatType.BoostEffect] = !(boostUnlocked);
        statHidden[JobStatType.BoostDifficulty] = !(boostUnlocked);
    }

    /// <summary>
    /// Visibility is refreshed first, then a fresh view model is built from the job's current
    /// state.
    /// </summary>
    public void RegenerateStatsViewModel(ResourceCollection resourceCollection) {
        RefreshStatVisbility(resourceCollection);
        statsViewModel = new JobStatsViewModel(this, resourceCollection);
    }

    /// <summary>
    /// An index outside the array, or a null slot, is ignored without error.
    /// </summary>
    public void LoadUpgradeSaveData(int upgradeIndex, JobUpgradeSaveData saveData) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            JobUpgrade upgrade = jobUpgrades[upgradeIndex];
            upgrade.LoadSaveData(saveData);
        }
    }

    /// <summary>
    /// One entry per slot in order, so list position i matches the index LoadUpgradeSaveData
    /// expects. An invalid slot yields a null entry.
    /// </summary>
    public List<JobUpgradeSaveData> GetAllUpgradeSaveData() {
        List<JobUpgradeSaveData> saveData = new List<JobUpgradeSaveData>{};
        for (int i = 0; i < GetTotalJobUpgrades(); i++) {
            saveData.Add(
                GetUpgradeSaveData(i)
            );
        }
        return saveData;
    }

    public JobUpgradeSaveData GetUpgradeSaveData(int upgradeIndex) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            JobUpgrade upgrade = jobUpgrades[upgradeIndex];
            return new JobUpgradeSaveData(
                upgrade.Level,
                upgrade.Locked,
                upgrade.Revealed,
                upgrade.maxLevelBonus
            );
        }
        return null;
    }

    public int GetTotalJobUpgrades() {
        return jobUpgrades.Length;
    }

    /// <summary>
    /// Accepts an index below the array length whose slot is non-null.
    /// </summary>
    bool IsValidUpgradeIndex(int upgradeIndex) {
        return (upgradeIndex < jobUpgrades.Length && jobUpgrades[upgradeIndex] != null);
    }

    public void UnlockJob() {
        unlocked = true;
    }

    /// <summary>
    /// No index check, so an out-of-range slot throws.
    /// </summary>
    public JobUpgradeViewModel GetUpgradeViewModel(int upgradeIndex) {
        return jobUpgrades[upgradeIndex].ViewModel;
    } 

    /// <summary>
    /// No bounds check, but a null slot is skipped.
    /// </summary>
    public void IncreaseUpgradeMaxLevel(int upgradeSlot, int level) {
        JobUpgrade upgrade = jobUpgrades[upgradeSlot];
        if (upgrade != null) upgrade.IncreaseMaxLevel(level);
    }

    public bool CanLevelUpUpgrade(int upgradeIndex, ResourceCollection resourceCollection) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            return jobUpgrades[upgradeIndex].CanUpgrade(resourceCollection);
        }
        return false;
    }

    public void LevelUpUpgrade(int upgradeIndex, ResourceCollection resourceCollection) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            jobUpgrades[upgradeIndex].Upgrade(resourceCollection, reward.Resource);
            // Upgrade effects feed the stats, so the view model is rebuilt after each level.
            RegenerateStatsViewModel(resourceCollection);
        }
    }

    public bool CanUnlockUpgrade(int upgradeIndex, ResourceCollection resourceCollection) {
        return IsValidUpgradeIndex(upgradeIndex) && jobUpgrades[upgradeIndex].CanUnlock(resourceCollection);
    }

    public void UnlockUpgrade(int upgradeIndex, ResourceCollection resourceCollection) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            jobUpgrades[upgradeIndex].Unlock(resourceCollection);
            RegenerateStatsViewModel(resourceCollection);
        }
    }

    public bool IsUpgradeUnlocked(int upgradeIndex) {
        return IsValidUpgradeIndex(upgradeIndex) && !jobUpgrades[upgradeIndex].Locked;
    }

    public bool IsUpgradeRevealed(int upgradeIndex) {
        return IsValidUpgradeIndex(upgradeIndex) && jobUpgrades[upgradeIndex].Revealed;
    }

    /// <summary>
    /// Reveals every slot of that type, including disabled ones.
    /// </summary>
    public void RevealUpgrade(JobUpgradeType upgradeType) {
        for (int i = 0; i < jobUpgrades.Length; i++) {
            JobUpgrade upgrade = jobUpgrades[i];
            if (upgrade.UpgradeType == upgradeType) {
                upgrade.Reveal();
            }
        }
    }

    public string GetUpgradeName(int upgradeIndex) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            return jobUpgrades[upgradeIndex].DisplayName;
        }
        return "Unknown";
    }

    public string GetUnlockCost(int upgradeIndex) {
        if (IsValidUpgradeIndex(upgradeIndex)) {
            // Builds text such as "5X Wood" from an unlock cost of 5 and the item's display name.
            return jobUpgrades[upgradeIndex].UnlockCost + "X " + ReferenceDataManager.GetNameForItem(jobUpgrades[upgradeIndex].UnlockResource);
        }
        return "Unknown";
    }

    public bool IsModuleUnlocked(JobUnlockModule unlockModule) {
        return jobModuleStates[unlockModule].unlocked;
    }

    public bool CanUnlockModule(JobUnlockModule jobUnlockModule, ResourceCollection resourceCollection) {
        JobModuleState jobModuleState = jobModuleStates[jobUnlockModule];
        return resourceCollection[jobModuleState.resource] >= jobModuleState.cost;
    }

    /// <summary>
    /// Deducts the cost and unlocks only if the stock covers it; otherwise nothing changes.
    /// JobModuleState is a class, so setting unlocked updates the dictionary entry.
    /// </summary>
    public void UnlockModule(JobUnlockModule unlockModule, ResourceCollection resourceCollection) {
        JobModuleState jobModuleState = jobModuleStates[unlockModule];
        if (resourceCollection[jobModuleState.resource] >= jobModuleState.cost) {
            resourceCollection.UpdateResourceQuantity(jobModuleState.resource, -jobModuleState.cost, true);
            jobModuleState.unlocked = true;
            RegenerateStatsViewModel(resourceCollection);
        }
    }

	/// <summary>
	/// Unlocks both modules without charging any cost.
	/// </summary>
	public void ForceUnlockModules(ResourceCollection resourceCollection) {
        jobModuleStates[JobUnlockModule.Details].unlocked = true;
        jobModuleStates[JobUnlockModule.Workers].unlocked = true;
        RegenerateStatsViewModel(resourceCollection);
    }

    public void ForceUnlockUpgrades() {
        for (int i = 0; i < GetTotalJobUpgrades(); i++) {
            jobUpgrades[i].ForceUnlock();
        }
    }

    // UPGRADE EFFECTS

    public float GetWorkerCap() {
        // The upgrade effect replaces the base cap rather than adding to it.
        return workerCapUpgrade != null && workerCapUpgrade.Level > 0 ? GetWorkerCapModifier() : baseWorkerCap;
    }

    /// <summary>
    /// Reads the effect without a null check. GetWorkerCap calls it only after checking.
    /// </summary>
    public float GetWorkerCapModifier() {
        return workerCapUpgrade.Effect;
    }

    public float GetProductionModifier() {
        return productionUpgrade.Effect;
    }

    /// <summary>
    /// Hybrid takes precedence and returns the reciprocal of its effect, because GetProductionRate
    /// uses that effect as seconds per cycle. An effect of 4 gives 0.25 per second.
    /// </summary>
    public float GetAutomationProductionModifier() {
        if (hybridProductionUpgrade != null && hybridProductionUpgrade.Level > 0) {
            return 1f/hybridProductionUpgrade.Effect;
        } else if (automationProductionUpgrade != null && automationProductionUpgrade.Level > 0) {
            return automationProductionUpgrade.Effect;
        }
        return baseAutomationRate;
    }

    public float GetWorkerEfficiency() {
        return workerEfficiencyUpgrade != null && workerEfficiencyUpgrade.Level > 0 ? workerEfficiencyUpgrade.Effect : baseWorkerEfficiency;
    }
    /// <summary>
    /// The first worker counts as 1 and each extra worker adds the efficiency. With 3 workers at
    /// 0.5 efficiency this gives 1 + 0.5 × 2 = 2. Up to one worker gives 1.
    /// </summary>
    public float GetWorkerProductionEffect() {
		return workers > 1 ? 1f + (GetWorkerEfficiency() * (workers - 1f)) : 1;
    }
    /// <summary>
    /// Cycle time before worker scaling, chosen in the same order as GetProductionRate: hybrid,
    /// then production upgrade, then jobTime.
    /// </summary>
    public float GetBaseProductionRate() {
		if (hybridProductionUpgrade != null && hybridProductionUpgrade.Level > 0) {
			return hybridProductionUpgrade.Effect;
		}
		return productionUpgrade != null && productionUpgrade.Level > 0 ? GetProductionModifier() : jobTime;
	}
	/// <summary>
	/// Seconds per manual cycle. For example, jobTime 10 with a worker effect of 2 gives 5.
	/// </summary>
	public float GetProductionRate() {
		float productionTime;
		if (hybridProductionUpgrade != null && hybridProductionUpgrade.Level > 0) {
			productionTime = hybridProductionUpgrade.Effect;
		} else {
			productionTime = productionUpgrade != null && productionUpgrade.Level > 0 ? GetProductionModifier() : jobTime;
		}

		return productionTime / GetWorkerProductionEffect();
	}
    public float GetProductionOutput() {
        // An unlevelled or missing output upgrade contributes a multiplier of 1.
        float outputMod = productionOutputUpgrade != null && productionOutputUpgrade.Level > 0 ? productionOutputUpgrade.Effect : 1;
        if (boostVolumeBoost) {
            return outputMod * GetBoostEffect();
        }
       return outputMod;
    }
    public float GetBoostEffect() {
        if (boostProduction != null && boostProduction.Level > 0) {
            return boostProduction.Effect;
        }
        return boostData.boostEffect;
    }
    /// <summary>
    /// Unlike the other effects, this is not gated on level. It is 0 only when no item cap upgrade
    /// exists.
    /// </summary>
    public float GetItemCapBoost() {
        return itemCapUpgrade != null ? itemCapUpgrade.Effect : 0;
    }

    // WORKER ACTIONS

    public void RevealWorkers(ResourceCollection resourceCollection) {
        workersRevealed = true;
        // The view model is rebuilt before the upgrades are flagged, and every slot is flagged,
        // whatever its type.
        RegenerateStatsViewModel(resourceCollection);
        // reveal worker upgrades
        for (int i = 0; i < jobUpgrades.Length; i++) {
            jobUpgrades[i].FlagWorkersRevealed();
        }
    }

    public void RevealDetails() {
        detailsRevealed = true;
    }

    public bool CanAssignWorker() {	
	    return workers < GetWorkerCap();
    }

	/// <summary>
	/// Rejects a change that would go below zero or, for an increase, exceed the cap. A decrease is
	/// allowed even when above the cap. With cap 3 and 3 workers, +1 is refused and −1 is accepted.
	/// </summary>
	public void UpdateWorkers(float change, ResourceCollection resourceCollection) {
		if (workers + change < 0 || (change > 0 && workers + change > GetWorkerCap())) {
			return;
		}
		// The hum starts when workers go up from zero, and it stops again below once the count
		// returns to zero or less.
		if (workers <= 0 && humSound == null) {
			humSound = AudioController.PlaySound("JobHum", true);
		}
		workers += change;
		if (workers <= 0) {
			StopHum();
			main.ChangeHumControl(this, false);
		} else {
			main.ChangeHumControl(this, true);
		}
	}

	// JOB ACTIONS

	public float GetProgress() {
		// Fraction of the cycle done. It can exceed 1 after overshooting or a time boost: time 12
		// with rate 5 gives 2.4.
		return time/GetProductionRate();
	}

    public float GetItemCap(ResourceCollection resourceCollection) {
	    return resourceCollection.GetResourceCap(reward.Resource);
    }

    public bool CanBoost() {
        return boostUnlocked && jobStarted && !boostAttemptedForCycle && boostData.type != JobBoostType.None;
    }

	public bool InBoostTarget() {
        float progress = GetProgress();
		float[] boostIndicator = GetBoostIndicator();
        // The target is the half-open range from start to start + width, capped at 1.
        return progress >= boostIndicator[0] && progress < Mathf.Min(1, boostIndicator[0] + boostIndicator[1]);
	}

    /// <summary>
    /// Element 0 is the window start and element 1 its width, as fractions of the cycle. The method
    /// writes into the array returned by CurrentBoost. If the window passes 1, the start shifts
    /// back by the overflow: start 0.8 with width 0.3 becomes start 0.7, ending at 1.0.
    /// </summary>
    public float[] GetBoostIndicator() {
        // get base
        float[] boostPropperties = boostData.CurrentBoost();
        // reset width if upgraded
        if (boostWidth != null && boostWidth.Level > 0) {
            boostPropperties[1] = boostWidth.Effect;
        }
        // fix boundaries if out of bounds
        if (boostPropperties[0] + boostPropperties[1] > 1) {
            boostPropperties[0] -= Mathf.Abs(1 - (boostPropperties[0] + boostPropperties[1]));
        }
        return boostPropperties;
    }

    public bool AttemptBoost() {
        if (!CanBoost()) {
            return false;
        }
        // Set before the hit test, so a miss also uses up the cycle's attempt.
        boostAttemptedForCycle = true;
        float progress = GetProgress();
		float[] boostIndicator = GetBoostIndicator();
		if (progress >= boostIndicator[0] && progress < Mathf.Min(1, boostIndicator[0] + boostIndicator[1])) {
            if (boostData.rewardType == JobRewardType.Time) {
               // A time boost adds effect × cycle time. Effect 0.5 on a 4-second cycle adds 2
               // seconds.
               time += GetBoostEffect() * GetProductionRate();
            } else {
                boostVolumeBoost = true;
            }
            AudioController.PlayAndDestroy("BoostSuccess", 0.05f);
            return true;
		} else {
            AudioController.PlayAndDestroy("RejectWorker", 0.1f);
            return false;
        }
    }

	/// <summary>
	/// Every requirement is checked without an early exit, so each availability flag is refreshed.
	/// Worker requirements count the pool plus Main.assignedWorkers. Result precedence is AtCap,
	/// then AlreadyInProgress, then InsufficientResources, then Available.
	/// </summary>
	public JobAttemptStatus CanDoJob(ResourceCollection resourceCollection) {
        JobAttemptStatus status = JobAttemptStatus.Available;
		// check if player has sufficient materials
		for (int i = 0; i < requirements.Count; i++) {
			JobRequirement requirement = requirements[i];
            float resourceQuantity = requirement.Resource == ResourceType.Worker ? resourceCollection[requirement.Resource] + Main.assignedWorkers : resourceCollection[requirement.Resource];
			bool available = resourceQuantity >= requirement.Quantity;
            manualRequirementAvailable[requirement] = available;
            status = status == JobAttemptStatus.Available && available
                ? JobAttemptStatus.Available
                : JobAttemptStatus.InsufficientResources;
		}

        // check if there is enough space to add the product
        float resourceQuantityFin = reward.Resource == ResourceType.Worker ? resourceCollection[reward.Resource] + Main.assignedWorkers : resourceCollection[reward.Resource];
		if (resourceQuantityFin >= GetItemCap(resourceCollection)) {
			return JobAttemptStatus.AtCap;
		}

		if (jobStarted) {
            return JobAttemptStatus.AlreadyInProgress;
        }
		return status;
	}

    /// <summary>
    /// Per-second consumption of one requirement under automation, rounded to 2 decimals. A
    /// quantity of 2 at rate 0.5 and worker effect 2 gives 2.
    /// </summary>
    public float AutomationResourceRequirement(ResourceCollection resourceCollection, float jobRequirementQuantity) {
        float productionRate = GetAutomationProductionModifier() * GetWorkerProductionEffect();
        return (float)Math.Round(jobRequirementQuantity * productionRate, 2);
    }

    public bool HasSufficientResource(float dt, ResourceCollection resourceCollection, JobRequirement requirement) {
        float productionRate = dt * (GetAutomationProductionModifier() * GetWorkerProductionEffect());
        return resourceCollection[requirement.Resource] >= (requirement.Quantity * productionRate);
    }

	/// <summary>
	/// Repeats the consumption scaling from the automated path of DoJob, so the two must change
	/// together. If one tick would use more of an input than its cap, production is scaled to just
	/// under the cap. For example, quantity 3, production 2 and cap 5 give 6/5 = 1.2, so the
	/// modifier is 0.8325 and consumption becomes 4.995.
	/// </summary>
	public bool CanAutomateJob(ResourceCollection resourceCollection, float deltaTime) {
		// have sufficient resources to do job
		float production = deltaTime * (GetAutomationProductionModifier() * GetWorkerProductionEffect());
		bool sufficientResources = true;
        // cap production to result in up to one of sustainable or peakItems
        float stutterModifier = 1f;
        for (int j = 0; j < requirements.Count; j++) {
			JobRequirement requirement = requirements[j];
            float reqCap = resourceCollection.GetResourceCap(requirement.Resource);
            float estProductionFromReq = Mathf.Max(0, (requirement.Quantity * production)/reqCap);
            if (estProductionFromReq > 1) {
                float mod = (1f/estProductionFromReq) * 0.999f;
                stutterModifier = mod < stutterModifier ? mod : stutterModifier;
            }
        }
        if (stutterModifier < 1f) {
            production = production * stutterModifier;
        }
		for (int j = 0; j < requirements.Count; j++) {
			JobRequirement requirement = requirements[j];
			float quantity = requirement.Quantity * production;
			bool available = resourceCollection[requirement.Resource] >= quantity;
            automationRequirementAvailable[requirement] = available;
			sufficientResources = sufficientResources && available;
		}
		// The availability flags above are updated even when there are no workers.
		if (workers <= 0) {
			return false;
		}
		// check if there is enough space to add the product
		float newRes = reward.Resource == ResourceType.Worker ? resourceCollection[reward.Resource] + Main.assignedWorkers : resourceCollection[reward.Resource];
		if (newRes >= GetItemCap(resourceCollection)) {
			return false;
		}
		return sufficientResources;
	}

    // timing
    public bool DoJob(float deltaTime, ResourceCollection resourceCollection, ResourceType jobIntent, Dictionary<ResourceType, Job> jobsByResource, bool skipSound = false) {
        if (mode == JobPanelMode.Prestige) {
            return false;
        }
        if (mode == JobPanelMode.Simplified) {
            return false;
        }
		// reset for manual
		if (mode == JobPanelMode.Manual) {
			muted = false;
		}
		// job sound
		if (humSound != null && !skipSound) {
			// Pitch goes through a logistic curve centred at 2. Manual mode passes cycle seconds
			// with k = −0.5, and automated mode passes rate × 5 with k = 0.5, so a faster job
			// sounds higher in both. At x = 2 the pitch is exactly 1.
			float k = mode == JobPanelMode.Manual ? -0.5f : 0.5f;
			humSound.pitch = 1f + GetHumPitchModifier(mode == JobPanelMode.Manual
				? GetProductionRate() : GetAutomationProductionModifier() * GetWorkerProductionEffect() * 5, k);
			// fade out if muted
			if (muted && humSound.volume > 0) {
				humSound.volume -= 0.2f * deltaTime;
			}
			// fade in if visibility changes
			else if (!muted) {
				// A hidden job drifts toward 0.3 from either side, and a visible job rises to 1 at
				// 1 per second.
				if (!visible && humSound.volume > DUCKED_JOB_HUM_VOLUME) {
					humSound.volume -= DUCKED_JOB_HUM_VOLUME * deltaTime;
				} else if (visible && humSound.volume < 1f) {
					humSound.volume += 1f * deltaTime;
				} else if (!visible && humSound.volume < DUCKED_JOB_HUM_VOLUME) {
					humSound.volume += 1f * deltaTime;
				}
				if (inCombat) {
					humSound.volume = 0f;
				}
			}
		}
		if (mode == JobPanelMode.Automated) {
			if (!CanAutomateJob(resourceCollection, deltaTime)) {
				// When automation cannot run, the hum stops and main is told this job no longer
				// drives it.
				if (humSound != null) {
					main.ChangeHumControl(this, false);
					StopHum();
				}
				return false;
			}
			if (humSound == null && !skipSound) {
				humSound = AudioController.PlaySound("JobHum", true);
				// start sound ducked
                if (!visible && humSound != null) {
                    humSound.volume = DUCKED_JOB_HUM_VOLUME;
                }
			}
			// have sufficient resources to do job
			float production = deltaTime * (GetAutomationProductionModifier() * GetWorkerProductionEffect());
            // cap production to result in up to one of sustainable or peakItems
            float stutterModifier = 1f;
            for (int i = 0; i < requirements.Count; i++) {
                JobRequirement requirement = requirements[i];
                float reqCap = resourceCollection.GetResourceCap(requirement.Resource);
                float estProductionFromReq = Mathf.Max(0, (requirement.Quantity * production)/reqCap);
                if (estProductionFromReq > 1) {
                    float mod = (1/estProductionFromReq) * 0.999f;
                    stutterModifier = mod < stutterModifier ? mod : stutterModifier;
                }
            }
            if (stutterModifier < 1) {
                production = production * stutterModifier;
            }
            for (int i = 0; i < requirements.Count; i++) {
                JobRequirement requirement = requirements[i];
				float quantity = requirement.Quantity * production;
				//deduct resources
				resourceCollection.UpdateResourceQuantity(requirement.Resource, -quantity, true);
			}
			// calculate output given maximum and minimum output amounts
			float resourceCap = GetItemCap(resourceCollection);
			// Output is clamped to the room left under the cap: cap 100, stock 99.5 and production
			// 2 add only 0.5.
			float proposedQuantity = production + resourceCollection[reward.Resource] > resourceCap
				? resourceCap - resourceCollection[reward.Resource] : production;
			//add reward to resource
			resourceCollection.UpdateResourceQuantity(reward.Resource, proposedQuantity, true);
			return true;
		}


		// manual jobs
		if (jobIntent == reward.Resource) {
			manualJobStart = true;
		}
		if (!jobStarted && mode == JobPanelMode.Manual && !manualJobStart) {
			return false;
		}
		if (!jobStarted) {
			JobAttemptStatus canDoJob = CanDoJob(resourceCollection);
			// A failed start clears the request, so the player must ask again.
			if (canDoJob != JobAttemptStatus.Available) {
                if (humSound != null && !skipSound) {
                    AudioController.FadeSound(humSound);
                    humSound = null;
                }
                manualJobStart = false;
                return false;
			}
			//deduct resources
			for (int i = 0; i < requirements.Count; i++) {
				JobRequirement requirement = requirements[i];
				// Manual cycles deduct the full requirement quantity once at the start, not per
				// tick.
				resourceCollection.UpdateResourceQuantity(requirement.Resource, -requirement.Quantity, true);
			}
			if (humSound == null && !skipSound) {
				humSound = AudioController.PlaySound("JobHum", true);
			}
			jobStarted = true;
		}
		if (jobStarted) {
			time += deltaTime;
			if (time >= GetProductionRate()) {
				// calculate output given maximum and minimum output amounts
				float resourceCap = GetItemCap(resourceCollection);
				// Grants whole completed cycles times output, never less than 1. Output 1.5 at
				// progress 2.4 gives floor 2 × 1.5 = 3. Output 0.5 at progress 1 still gives 1.
				float totalQuantity = Mathf.Max(GetProductionOutput() * Mathf.Floor(GetProgress()), 1);
				float proposedQuantity = totalQuantity + resourceCollection[reward.Resource] > resourceCap
					? resourceCap - resourceCollection[reward.Resource] : totalQuantity;
				//add reward to resource
				resourceCollection.UpdateResourceQuantity(reward.Resource, proposedQuantity, true);
				// end job
				time = 0;
				jobStarted = false;
				manualJobStart = false;

				// Clears the boost state and picks a new target for the next cycle.
				boostAttemptedForCycle = false;
				boostVolumeBoost = false;
                boostData.GenerateNextBoost();
				
				// SOUND: STOP BASE SOUND
				if (!skipSound) {
					StopHum();
					AudioController.PlayAndDestroy("JobComplete", 0.05f, visible ? DEFAULT_JOB_COMPLETE_VOLUME : DUCKED_JOB_COMPLETE_VOLUME);
				}
                RegenerateStatsViewModel(resourceCollection);
				return true;
			}
		}
		return false;
	}

	public void StopHum() {
		if (humSound != null) {
			AudioController.FadeSound(humSound);
			humSound = null;
		}
	}

	/// <summary>
	/// Maps x through a logistic curve into the range −0.5 to 0.5, returning 0 when x is 2.
	/// Mathf.Exp(1) is e.
	/// </summary>
	private float GetHumPitchModifier(float x, float k) {
		float min = -0.5f;
		float max = 0.5f;
		return -Mathf.Lerp(min, max, 1/(1f+Mathf.Pow(Mathf.Exp(1), k * (x - 2))));
	}

	/// <summary>
	/// No index check, so an invalid slot throws.
	/// </summary>
	public void SetUpgradeLevel(int slot, int level) {
		jobUpgrades[slot].SetLevel(level);
	}

}
