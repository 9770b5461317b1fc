/*
 * MainSaveState is the serializable snapshot of a game. Its constructor copies scalar values and
 * turns live objects (the resource collection, jobs, research topics and event unlocks) into plain
 * record lists. The Load methods write those records back into live objects. Jobs are matched by
 * resource type, research by ResearchReference and event unlocks by name. Unmatched research and
 * event records are skipped, while an unmatched job record throws. Resource records carry only cap
 * increases, so the receiving collection must already hold its base caps. The nested record
 * classes are Serializable so SaveManager's BinaryFormatter can store them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MonoBehaviours;
using Game.Battle;

[Serializable]
public class MainSaveState {
	public List<LogUnlock> logUnlocks;
	public string userId;
	public string gameVersion;
	public float assignedWorkers;
	public double playerTotalTime;
	public double playerActiveTime;
	public float speedBoostTimer;
	public float speedBoostRechargeTimer;
	public List<ResourceSaveData> playerResourceSaveData;
	public List<JobSaveData> jobSaveData;
	public List<ResearchSaveData> researchSaveData;
	public List<EventUnlockSaveData> eventUnlockSaveData;
	public PlayerSaveData playerSaveData;
	public DateTime pausedDateTime;

	/// <summary>
	/// logUnlocks is kept as the same list instance that was passed in, while the other collections
	/// are converted into new record lists.
	/// </summary>
	public MainSaveState(ResourceCollection resourceCollection, Dictionary<ResourceType, Job> jobs, List<ResearchTopic> researchTopics, float assignedWorkers, List<EventUnlock> eventUnlocks, PlayerSaveData playerSaveData, DateTime pausedDateTime, double playerActiveTime, double playerTotalTime, string userId, string gameVersion, List<LogUnlock> logUnlocks, float speedBoostTimer, float speedBoostRechargeTimer) {
		this.assignedWorkers = assignedWorkers;
		this.pausedDateTime = pausedDateTime;
		this.playerActiveTime = playerActiveTime;
		this.playerTotalTime = playerTotalTime;
		this.playerSaveData = playerSaveData;
		this.userId = userId;
		this.gameVersion = gameVersion;
		this.logUnlocks = logUnlocks;
		this.speedBoostTimer = speedBoostTimer;
		this.speedBoostRechargeTimer = speedBoostRechargeTimer;

		playerResourceSaveData = new List<ResourceSaveData>();
		jobSaveData = new List<JobSaveData>();
		researchSaveData = new List<ResearchSaveData>();
		eventUnlockSaveData = new List<EventUnlockSaveData>();
		
		// player resources
		foreach (KeyValuePair<ResourceType, float> resource in resourceCollection) {
			// A quantity entry can only exist for a type with a cap, so GetResourceCapBonus finds
			// a cap for every enumerated resource.
			playerResourceSaveData.Add(new ResourceSaveData(resource.Key, resource.Value, resourceCollection.GetResourceCapBonus(resource.Key), resourceCollection.GetLifetimeResourceQuantity(resource.Key)));
		}
		
		// jobs
		foreach (KeyValuePair<ResourceType, Job> job in jobs) {
			Job jobState = job.Value;
			// The job's module-state dictionary is flattened into a list inside the JobSaveData
			// constructor.
			JobSaveData jobSaveData = new JobSaveData(
				job.Key,
				jobState.GetAllUpgradeSaveData(),
				jobState.unlocked,
				jobState.jobModuleStates,
				jobState.workers,
				jobState.time,
				jobState.jobStarted,
				jobState.manualJobStart,
				jobState.mode
			);
			this.jobSaveData.Add(jobSaveData);
		}
		
		// research
		for (int i = 0; i < researchTopics.Count; i++) {
			ResearchTopic researchTopic = researchTopics[i];
			// The name is stored, but LoadResearch matches by reference only.
			researchSaveData.Add(new ResearchSaveData(researchTopic.name, researchTopic.reference, researchTopic.unlocked, researchTopic.currentTier));
		}
		
		// events
		for (int i = 0; i < eventUnlocks.Count; i++) {
			EventUnlock eventUnlock = eventUnlocks[i];
			eventUnlockSaveData.Add(new EventUnlockSaveData(eventUnlock.name, eventUnlock.currentTier));
		}
	}

	// Initial Resource Loadings
	public void LoadPlayerResources(ResourceCollection resourceCollection) {
		// LoadResourceData adds cap increases rather than setting them, so loading twice into the
		// same collection doubles the saved increases.
		for (int i = 0; i < playerResourceSaveData.Count; i++) {
			ResourceSaveData resource = playerResourceSaveData[i];
			resourceCollection.LoadResourceData(resource.resourceType, resource.quantity, resource.lifetimeQuantity, resource.capIncreases);
		}
	}
	
	public void LoadJobs(Dictionary<ResourceType, Job> jobs, ResourceCollection resourceCollection) {
		for (int i = 0; i < jobSaveData.Count; i++) {
			JobSaveData jobSaveData = this.jobSaveData[i];
			// The dictionary indexer throws KeyNotFoundException if a saved job type has no live
			// job.
			Job job = jobs[jobSaveData.resourceType];
			for (int j = 0; j < jobSaveData.upgradeSaveData.Count; j++) {
				JobUpgradeSaveData upgradeSaveData = jobSaveData.upgradeSaveData[j];
				// Upgrades are restored by position, so the live job's upgrade order must match
				// the order GetAllUpgradeSaveData produced.
				job.LoadUpgradeSaveData(j, upgradeSaveData);
			}
			// Reference data is looked up by the job's reward resource, not by the saved
			// resourceType.
			JobData jobData = ReferenceDataManager.GetJobData(job.reward.Resource);
			job.unlocked = jobSaveData.unlocked;
			job.workers = jobSaveData.workers;
			job.time = jobSaveData.time;
			job.manualJobStart = jobSaveData.manualJobStart;
			job.jobStarted = jobSaveData.jobStarted;
			// Current reference data overrides the saved mode. A job now marked simplified is
			// forced to Simplified, a job saved as Simplified but no longer simplified falls back
			// to Manual, and any other saved mode is kept.
			if (jobData.isSimplified) {
				job.mode = JobPanelMode.Simplified;
			}
			else {
				if (jobSaveData.mode == JobPanelMode.Simplified) {
					job.mode = JobPanelMode.Manual;
				}
				else {
					job.mode = jobSaveData.mode;
				}
			}
			for (int j = 0; j < jobSaveData.jobModuleStateSave.Count; j++) {
				JobSaveData.JobModuleStateSave moduleStateSave = jobSaveData.jobModuleStateSave[j];
				// The indexer throws if a saved module is absent from the live job. Modules
				// missing from the save keep their current unlocked flag.
				JobModuleState jobModuleState = job.jobModuleStates[moduleStateSave.module];
				jobModuleState.unlocked = moduleStateSave.unlocked;
			}
			// Runs once per job, after its upgrades, fields and module flags are restored.
			job.RegenerateStatsViewModel(resourceCollection);
		}
	}

	/// <summary>
	/// Every live topic whose reference matches is updated. Saved records with no match are
	/// ignored, and live topics absent from the save keep their state.
	/// </summary>
	public void LoadResearch(List<ResearchTopic> researchTopics) {
		for(int i = 0; i < researchSaveData.Count; i++) {
			ResearchSaveData researchSaveData = this.researchSaveData[i];
			for (int j = 0; j < researchTopics.Count; j++) {
        		ResearchTopic researchTopic = researchTopics[j];
				if (researchTopic.reference == researchSaveData.reference) {
					researchTopic.currentTier = researchSaveData.currentTier;
					researchTopic.unlocked = researchSaveData.unlocked;
				}
			}
		}
	}
	
	/// <summary>
	/// Only the tier is restored, because the record holds just a name and a tier.
	/// </summary>
	public void LoadEventUnlocks(List<EventUnlock> eventUnlocks) {
		for(int i = 0; i < this.eventUnlockSaveData.Count; i++) {
			EventUnlockSaveData eventUnlockSaveData = this.eventUnlockSaveData[i];
			for (int j = 0; j < eventUnlocks.Count; j++) {
				EventUnlock eventUnlock = eventUnlocks[j];
				if (eventUnlock.name == eventUnlockSaveData.name) {
					eventUnlock.currentTier = eventUnlockSaveData.currentTier;
				}
			}
		}
	}

	/// <summary>
	/// The constructor takes quantity, capIncreases, lifetimeQuantity, while LoadResourceData takes
	/// quantity, lifetimeQuantity, capIncreases, so arguments must be mapped by name.
	/// </summary>
	[Serializable]
	public class ResourceSaveData {
		public ResourceType resourceType;
		public float capIncreases;
		public float quantity;
		public float lifetimeQuantity;
		public ResourceSaveData(ResourceType resourceType, float quantity, float capIncreases, float lifetimeQuantity) {
			this.resourceType = resourceType;
			this.quantity = quantity;
			this.capIncreases = capIncreases;
			this.lifetimeQuantity = lifetimeQuantity;
		}
	}
	
	/// <summary>
	/// Module states are stored as a list of module and flag pairs instead of the live dictionary.
	/// </summary>
	[Serializable]
	public class JobSaveData
	{
		public ResourceType resourceType;
		public List<JobUpgradeSaveData> upgradeSaveData;
		public bool unlocked;
		public float workers;
		public float time;
		public bool jobStarted;
		public bool manualJobStart;
		public JobPanelMode mode;
		public List<JobModuleStateSave> jobModuleStateSave;

		public JobSaveData(ResourceType resourceType, List<JobUpgradeSaveData> upgradeSaveData, bool unlocked, Dictionary<JobUnlockModule, JobModuleState> jobModuleStates, float workers, float time, bool jobStarted, bool manualJobStart, JobPanelMode mode) {
			jobModuleStateSave = new List<JobModuleStateSave>();
			this.resourceType = resourceType;
			this.upgradeSaveData = upgradeSaveData;
			this.unlocked = unlocked;
			this.workers = workers;
			this.time = time;
			this.jobStarted = jobStarted;
			this.manualJobStart = manualJobStart;
			this.mode = mode;
			foreach (KeyValuePair<JobUnlockModule, JobModuleState> jobModule in jobModuleStates) {
				jobModuleStateSave.Add(new JobModuleStateSave(jobModule.Key, jobModule.Value.unlocked));
			}
		}
		
		/// <summary>
		/// Only the unlocked flag of each module is saved.
		/// </summary>
		[Serializable]
		public class JobModuleStateSave {
			public JobUnlockModule module;
			public bool unlocked;
			public JobModuleStateSave(JobUnlockModule module, bool unlocked) {
				this.module = module;
				this.unlocked = unlocked;
			}
		}
	}
	
	[Serializable]
	public class ResearchSaveData
	{
		public string name;
		public ResearchReference reference;
		public bool unlocked;
		public int currentTier;

		public ResearchSaveData(string name, ResearchReference reference, bool unlocked, int currentTier) {
			this.name = name;
			this.reference = reference;
			this.unlocked = unlocked;
			this.currentTier = currentTier;
		}
	}
	
	[Serializable]
	public class EventUnlockSaveData
	{
		public string name;
		public int currentTier;

		public EventUnlockSaveData(string name, int currentTier) {
			this.name = name;
			this.currentTier = currentTier;
		}
	}
}
