/*
 * Tracks one purchasable upgrade for a job: its level, lock and reveal state, and its cost and
 * effect, both read from cached curves indexed by level. Unlock and Upgrade check the player's
 * ResourceCollection, deduct the price, advance state and apply side effects such as resource caps
 * or raising another job's upgrade cap. Every mutator sets a dirty flag so the ViewModel property
 * rebuilds the cached view model on its next read. LoadSaveData restores saved state and replays
 * log entries for levels already reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class JobUpgrade
{
	/// <summary>
	/// Static settings are copied from the data asset, and the level starts at 0. The initial view
	/// model is built while workersRevealed still holds its default false.
	/// </summary>
	public JobUpgrade(JobUpgradeData jobUpgradeData, Dictionary<ResourceType, Job> jobsByResource, ResourceType parentJob)
	{
		this.jobsByResource = jobsByResource;
		this.parentJob = parentJob;

		this.upgradeLevel = 0;

		this.upgradeType = jobUpgradeData.upgradeType;
		this.upgradeResource = jobUpgradeData.upgradeResource;
		this.baseMaxLevel = jobUpgradeData.baseMaxLevel;
		this.unlockCost = jobUpgradeData.unlockCost;
		this.unlockResource = jobUpgradeData.unlockResource;
		this.locked = jobUpgradeData.locked;
		this.revealed = jobUpgradeData.revealed;
		this.disabled = jobUpgradeData.disabled;
		this.targetJob = jobUpgradeData.targetJob;
		this.targetJobUpgradeSlot = jobUpgradeData.targetJobUpgradeSlot;
		this.messageData = jobUpgradeData.messageData;

		this.costCurve = jobUpgradeData.costCurve.GetCachedCurve();
		this.valueCurve = jobUpgradeData.valueCurve.GetCachedCurve();

		this.viewModel = new JobUpgradeViewModel(this, this.workersRevealed);
	}

	// Accessors
	public JobUpgradeType UpgradeType 
	{ 
		get { return upgradeType; } 
	}
	public ResourceType UnlockResource
	{
		get { return unlockResource; }
	}
	public string DisplayName
	{
		get
		{
			// Any type not listed here shows "???" instead of throwing.
			switch (upgradeType)
			{
				case JobUpgradeType.ItemCap:
					return "Item Capacity";
				case JobUpgradeType.Production:
					return "Production";
				case JobUpgradeType.WorkerCap:
					return "Worker Capacity";
				case JobUpgradeType.CapUpgrade:
					return "+ Max Level";
				case JobUpgradeType.BoostProduction:
					return "Boost Effect";
				case JobUpgradeType.BoostWidth:
					return "Boost Size";
				case JobUpgradeType.WorkerEfficiency:
					return "Worker Efficiency";
				case JobUpgradeType.AutomationProduction:
					return "Automation Speed";
				case JobUpgradeType.ProductionOutput:
					return "Production Volume";
				case JobUpgradeType.HybridProduction:
					return "Job Speed";
				default:
					return "???";
			}
		}
	}
	public string Subtitle
	{
		get
		{
			switch (upgradeType)
			{
				// Only CapUpgrade has a subtitle, naming the target job's slot. If the target job
				// is missing from the dictionary, it returns null like every other type.
				case JobUpgradeType.CapUpgrade:
					if (jobsByResource.ContainsKey(targetJob))
					{
						Job job = jobsByResource[targetJob];
						string upgradeName = job.GetUpgradeName(targetJobUpgradeSlot);
						return upgradeName + " Upgrade";
					}
					else
					{
						return null;
					}
				default:
					return null;
			}
		}
	}
	public float UnlockCost
	{
		get
		{
			return unlockCost;
		}
	}
	public int MaxLevel 
	{ 
		get 
		{
			// A non-zero bonus replaces the base cap rather than adding to it. For example, base
			// 10 with bonus 15 gives 15, and bonus 0 gives 10.
			return maxLevelBonus != 0 ? maxLevelBonus : baseMaxLevel;
		} 
	}
	public int Level 
	{ 
		get { return upgradeLevel; } 
	}
	public bool Locked 
	{
		get { return locked; }
	}
	public bool Disabled
	{
		get { return disabled; }
	}
	public bool Revealed
	{
		get { return revealed; }
	}
	public bool AtMaxLevel
	{
		// When baseMaxLevel is 0 or less, the upgrade is treated as uncapped and this is false
		// even if a bonus is set.
		get { return baseMaxLevel > 0 ? upgradeLevel >= MaxLevel : false; }
	}
	public float UpgradeCost
	{
		get { return CalculateUpgradeCost(upgradeLevel); }
	}
	public float Effect
	{
		get { return CalculateEffect(upgradeLevel); }
	}
	public float NextEffectIncrement
	{
		// Returns the curve value at the next level, not the difference from the current effect.
		get { return CalculateNextEffectIncrement(); }
	}
	public JobUpgradeViewModel ViewModel
	{
		get 
		{
			// The view model is rebuilt only after a mutator has flagged a change, so repeated
			// reads reuse one instance.
			if (viewModelDirtyFlag)
			{
				viewModel = new JobUpgradeViewModel(this, this.workersRevealed);
				viewModelDirtyFlag = false;

				return viewModel;
			}
			else
			{
				return viewModel;
			}
		}
	}

	// Mutators
	public void Reveal()
	{
		revealed = true;
		viewModelDirtyFlag = true;
	}
	public void FlagWorkersRevealed()
	{
		workersRevealed = true;
		viewModelDirtyFlag = true;
	}
	public void IncreaseMaxLevel(int increaseAmount)
	{
		// Overwrites the previous bonus instead of accumulating it. A negative amount becomes 0,
		// which makes MaxLevel fall back to baseMaxLevel.
		this.maxLevelBonus = Mathf.Max(0, increaseAmount);
		viewModelDirtyFlag = true;
	}
	public void ForceUnlock()
	{
		locked = false;
		viewModelDirtyFlag = true;
	}
	public void Unlock(ResourceCollection resourceCollection)
	{
		// The unlock cost is deducted only when enough of the unlock resource is held. Otherwise
		// nothing changes.
		if (CanUnlock(resourceCollection))
		{
			locked = false;
			resourceCollection.UpdateResourceQuantity(unlockResource, -unlockCost, true);
			viewModelDirtyFlag = true;
		}
	}
	public void Upgrade(ResourceCollection resourceCollection, ResourceType resource)
	{
		if (CanUpgrade(resourceCollection))
		{
			// Adjust resource collection
			float upgradeCost = CalculateUpgradeCost(upgradeLevel);
			// The cost is taken at the pre-upgrade level, so going from level 2 to 3 charges the
			// curve value at 2.
			resourceCollection.UpdateResourceQuantity(upgradeResource, -upgradeCost, true);

			// Advance upgrade
			IncreaseLevel(1);

			// Log Progression messages
			for (int i = 0; i < messageData.Count; i++)
			{
				JobUpgradeMessageData messageData = this.messageData[i];

				// This compares against the new level, so only messages whose trigger equals it
				// fire. For example, after the upgrade from 2 to 3, only triggers of 3 fire.
				if (messageData.levelTrigger == this.upgradeLevel)
				{
					// Log to Log Window
					if (messageData.logMessage != string.Empty)
					{
						string logReference = LogController.GetLogReference(this.parentJob.ToString(), this.upgradeType.ToString(), messageData.levelTrigger);
						LogController.GetInstance().AddLogMessage(messageData.logMessage, logReference);
					}

					// Spawn a temporary notification.
					if (messageData.notificationMessage != string.Empty)
					{
						NotificationManager.GetInstance().AddMessage(messageData.notificationMessage, 7.0f);
					}
				}
			}

			// Handle some special cases
			if (upgradeType == JobUpgradeType.ItemCap)
			{
				// Effect is now read at the new level, so the cap of the caller-supplied resource
				// becomes the curve value at that level.
				resourceCollection.SetResourceCap(resource, Effect);
			}
			if (upgradeType == JobUpgradeType.CapUpgrade)
			{
				Job targetJob = jobsByResource[this.targetJob];
				// The float effect is truncated to an int before it is passed to the target job's
				// slot. The direct dictionary index means the target job must be present.
				targetJob.IncreaseUpgradeMaxLevel(targetJobUpgradeSlot, (int)Effect);
			}

			viewModelDirtyFlag = true;

			// Submit analytics event
			AnalyticsController.LogJobUpgradePurchase(parentJob, upgradeType, Effect, upgradeLevel, upgradeCost, upgradeResource);
		}
	}
	public bool CanUpgrade(ResourceCollection resourceCollection)
	{
		// Only the quantity is compared. For example, 50 held against a cost of 40 at the current
		// level returns true.
		return resourceCollection[upgradeResource] >= CalculateUpgradeCost(upgradeLevel);
	}
	public bool CanUnlock(ResourceCollection resourceCollection)
	{
		return resourceCollection[unlockResource] >= unlockCost;
	}
	public void SetLevel(int level)
	{
		// Sets the level directly, with no deduction, messages or cap side effects.
		upgradeLevel = level;
		viewModelDirtyFlag = true;
	}
	private void IncreaseLevel(int increaseAmount = 1)
	{
		upgradeLevel += increaseAmount;
		viewModelDirtyFlag = true;
	}
	private float CalculateUpgradeCost(int level)
	{
		return costCurve.GetCurveValue(level);
	}
	private float CalculateEffect(int level)
	{
		return valueCurve.GetCurveValue(level);
	}
	private float CalculateNextEffectIncrement()
	{
		return valueCurve.GetCurveValue(upgradeLevel + 1);
	}

	// Save Data
	public void LoadSaveData(JobUpgradeSaveData saveData)
	{
		// A null save leaves the data-asset defaults in place.
		if (saveData != null)
		{
			this.upgradeLevel = saveData.level;
			this.locked = saveData.locked;
			this.revealed = saveData.revealed;
			this.maxLevelBonus = saveData.maxLevelBonus;
			viewModelDirtyFlag = true;

			// Force log progression messages that have already been achieved
			// But not shown in a notification
			for (int i = 0; i < messageData.Count; i++)
			{
				JobUpgradeMessageData messageData = this.messageData[i];

				// Uses <= rather than == so every milestone up to the loaded level is logged
				// again, without notifications.
				if (messageData.levelTrigger <= this.upgradeLevel)
				{
					// Log to Log Window
					if (messageData.logMessage != string.Empty)
					{
						string logReference = LogController.GetLogReference(this.parentJob.ToString(), this.upgradeType.ToString(), messageData.levelTrigger);
						LogController.GetInstance().AddLogMessage(messageData.logMessage, logReference);
					}
				}
			}
		}
	}

	private JobUpgradeType upgradeType;
	public ResourceType upgradeResource;

	private JobUpgradeCurveCached costCurve;
	private JobUpgradeCurveCached valueCurve;

	private int baseMaxLevel;

	private float unlockCost;
	private ResourceType unlockResource;

	private int upgradeLevel;
	private bool locked;
	private bool revealed;
	private bool disabled;

	public ResourceType targetJob;
	public int targetJobUpgradeSlot;
	/// <summary>
	/// Zero means no bonus; see MaxLevel.
	/// </summary>
	public int maxLevelBonus;

	public Dictionary<ResourceType, Job> jobsByResource;

	/// <summary>
	/// Set by every mutator and cleared when the ViewModel getter rebuilds.
	/// </summary>
	public bool viewModelDirtyFlag = false;
	public JobUpgradeViewModel viewModel;

	public List<JobUpgradeMessageData> messageData;

	public ResourceType parentJob;

	public bool workersRevealed;
}
