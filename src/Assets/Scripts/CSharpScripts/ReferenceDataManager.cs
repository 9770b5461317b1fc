/*
 * Loads the game's reference data from every loaded asset of each data type and serves lookups
 * from static collections. Initialize must run before any getter, because each collection stays
 * null until then and the getters dereference it directly. Each Find method scans
 * Resources.FindObjectsOfTypeAll for one asset type and keys the results by a display name, enum
 * or reference field. On a duplicate key it logs errors and keeps the asset that came first in
 * that scan. FindConstantAssets also fills the public static version, prestige and API key fields
 * as a side effect.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public static class ReferenceDataManager {
    private static Dictionary<ResourceType, JobData> jobData;
    private static Dictionary<ConstantType, float> constantData; 
    private static List<ResearchData> researchData;
    private static List<EventUnlockData> eventUnlockData;
    private static List<LogData> logData;
    private static Dictionary<string, SkillData> skillData;
    private static Dictionary<string, BattleStageData> battleStageData;
    private static Dictionary<string, SkillStoreData> skillStoreData;
    private static Dictionary<ProductionTab, TabData> tabData;
    private static Dictionary<BattleTab, BattleTabData> battleTabData;
    private static BattlePlayerData battlePlayerData;

    /// <summary>
    /// These public fields keep their defaults until FindConstantAssets reads a ConstantData asset.
    /// </summary>
    public static ResourceType prestigeRequirement;
    public static ResourceType prestigeBonus;
    public static string gameVersion;
    public static string DEV_ANALOG_API_KEY;
    public static string PROD_ANALOG_API_KEY;

    /// <summary>
    /// Rebuilds every collection from a fresh scan, so calling it again replaces the earlier
    /// lookups instead of merging into them.
    /// </summary>
    public static void Initialize() {
        jobData = FindJobDataAssets();
        constantData = FindConstantAssets();
        researchData = FindResearchData();
        logData = FindLogData();
        eventUnlockData = FindEventUnlockData();
        tabData = FindTabData();
        battleTabData = FindBattleTabData();
        skillData = FindSkillData();
        skillStoreData = FindSkillStoreData();
        battleStageData = FindBattleStageData();
        battlePlayerData = FindBattlePlayerData();
    }

    /// <summary>
    /// Rescans only the player template and leaves the other collections as they were.
    /// </summary>
    public static void RefreshBattlePlayerData() {
        battlePlayerData = FindBattlePlayerData();
    }

    /// <summary>
    /// Returns null for a resource with no JobData instead of throwing.
    /// </summary>
    public static JobData GetJobData(ResourceType resource) {
        if (jobData.ContainsKey(resource)) {
            return jobData[resource];
        }
        return null;
    }

    /// <summary>
    /// Returns the stored list itself, so a caller's changes are seen by every later caller.
    /// </summary>
    public static List<ResearchData> GetResearchData() {
        return researchData;
    }

    public static List<EventUnlockData> GetEventUnlockData() {
        return eventUnlockData;
    }

    public static List<LogData> GetLogData() {
        return logData;
    }

    public static SkillData GetSkillData(string skillName) {
        if (skillData.ContainsKey(skillName)) {
            return skillData[skillName];
        }
        return null;
    }

    public static SkillStoreData GetSkillStoreData(string storeName) {
        if (skillStoreData.ContainsKey(storeName)) {
            return skillStoreData[storeName];
        }
        return null;
    }

    public static BattlePlayerData GetBattlePlayerData() {
        return battlePlayerData;
    }

    /// <summary>
    /// Copies the values into a new list, in dictionary enumeration order, so callers can change it
    /// freely.
    /// </summary>
    public static List<BattleStageData> GetAllBattleStageData() {
        return new List<BattleStageData>(battleStageData.Values);
    }

    public static List<SkillStoreData> GetAllSkillStoreData() {
        return new List<SkillStoreData>(skillStoreData.Values);
    }

    public static BattleStageData GetBattleStageData(string stageName) {
        if (battleStageData.ContainsKey(stageName)) {
            return battleStageData[stageName];
        }
        return null;
    }

    public static TabData GetTabData(ProductionTab tab) {
        if (tabData.ContainsKey(tab)) {
            return tabData[tab];
        }
        return null;
    }

    public static BattleTabData GetBattleTabData(BattleTab tab) {
        if (battleTabData.ContainsKey(tab)) {
            return battleTabData[tab];
        }
        return null;
    }

    /// <summary>
    /// Uses the indexer directly, so it throws KeyNotFoundException when no ConstantData asset was
    /// found and the dictionary is empty.
    /// </summary>
    public static float GetConstant(ConstantType constantType) {
        return constantData[constantType];
    }

    /// <summary>
    /// Falls back to the enum's own name when the resource has no JobData.
    /// </summary>
    public static string GetNameForItem(ResourceType resource) {
        if (jobData.ContainsKey(resource)) {
            return jobData[resource].name;
        }
        return resource.ToString();
    }

    /// <summary>
    /// Linear search by asset name that returns the first match in enumeration order. On no match
    /// it returns the text "Item Not Found!" instead of null, and callers must compare against that
    /// text.
    /// </summary>
    public static string FindReferenceForItemName(string itemName) {
        foreach (KeyValuePair<ResourceType, JobData> valuePair in jobData) {
            if (valuePair.Value.name == itemName) {
                return valuePair.Key.ToString();
            }
        }
        return "Item Not Found!";
    }

    /// <summary>
    /// Returns the first scanned asset flagged as the player template, or null if none is.
    /// </summary>
    public static BattlePlayerData FindBattlePlayerData() {
        System.Object[] battlePlayerDataAssets = Resources.FindObjectsOfTypeAll(typeof(BattlePlayerData));
        foreach (BattlePlayerData battlePlayerDataAsset in battlePlayerDataAssets) {
            if (battlePlayerDataAsset.isPlayerTemplate) {
                return battlePlayerDataAsset;
            }
        }
        return null;
    }

    /// <summary>
    /// Keyed by displayName, not by file name, so two files with the same display name collide and
    /// the later one in the scan is skipped.
    /// </summary>
    public static Dictionary<string, BattleStageData> FindBattleStageData() {
        Dictionary<string, BattleStageData> battleStages = new Dictionary<string, BattleStageData>();
        System.Object[] battleStageDataAssets = Resources.FindObjectsOfTypeAll(typeof(BattleStageData));
        foreach (BattleStageData battleStageDataAsset in battleStageDataAssets) {
            if (battleStages.ContainsKey(battleStageDataAsset.displayName)) {
                Debug.LogError("You have more than one BattleStage named: " + battleStageDataAsset.displayName + "!");
                Debug.LogError("BattleStageData with filename " + battleStageDataAsset.name + " has been skipped.");
                Debug.LogError("Please use unique names for BattleStages");
                continue;
            }
            battleStages.Add(battleStageDataAsset.displayName, battleStageDataAsset);
        }
        return battleStages;
    }

    /// <summary>
    /// Follows the same rules as FindBattleStageData: keyed by displayName, with later duplicates
    /// skipped.
    /// </summary>
    public static Dictionary<string, SkillData> FindSkillData() {
        Dictionary<string, SkillData> skills = new Dictionary<string, SkillData>();
        System.Object[] skillDataAssets = Resources.FindObjectsOfTypeAll(typeof(SkillData));
        foreach (SkillData skillDataAsset in skillDataAssets) {
            if (skills.ContainsKey(skillDataAsset.displayName)) {
                Debug.LogError("You have more than one SkillData named: " + skillDataAsset.displayName + "!");
                Debug.LogError("SkillData with filename " + skillDataAsset.name + " has been skipped.");
                Debug.LogError("Please use unique names for SkillData");
                continue;
            }
            skills.Add(skillDataAsset.displayName, skillDataAsset);
        }
        return skills;
    }

    /// <summary>
    /// Store lookups by name work the same way, keyed by displayName.
    /// </summary>
    public static Dictionary<string, SkillStoreData> FindSkillStoreData() {
        Dictionary<string, SkillStoreData> stores = new Dictionary<string, SkillStoreData>();
        System.Object[] skillStoreDataAssets = Resources.FindObjectsOfTypeAll(typeof(SkillStoreData));
        foreach (SkillStoreData storeDataAsset in skillStoreDataAssets) {
            if (stores.ContainsKey(storeDataAsset.displayName)) {
                Debug.LogError("You have more than one SkillStoreData named: " + storeDataAsset.displayName + "!");
                Debug.LogError("SkillStoreData with filename " + storeDataAsset.name + " has been skipped.");
                Debug.LogError("Please use unique names for SkillStoreData");
                continue;
            }
            stores.Add(storeDataAsset.displayName, storeDataAsset);
        }
        return stores;
    }

    /// <summary>
    /// Keyed by the tab enum. A second asset for the same tab is reported with both names and
    /// ignored.
    /// </summary>
    static Dictionary<ProductionTab, TabData> FindTabData() {
        Dictionary<ProductionTab, TabData> newTabData = new Dictionary<ProductionTab, TabData>();
        System.Object[] tabDataAssets = Resources.FindObjectsOfTypeAll(typeof(TabData));
        foreach (TabData datum in tabDataAssets) {
            if (newTabData.ContainsKey(datum.tab)) {
                Debug.LogError("You have more than one TabData file sharing reference: " + datum.tab);
                Debug.LogError("The please check file '" + datum.name + "' and file '" + newTabData[datum.tab] +"' and correct this issue.");
                Debug.LogError("The duplicate data file has been ignored.");
                continue;
            }
            newTabData.Add(datum.tab, datum);
        }
        return newTabData;
    }

    static Dictionary<BattleTab, BattleTabData> FindBattleTabData() {
        Dictionary<BattleTab, BattleTabData> newBattleTabData = new Dictionary<BattleTab, BattleTabData>();
        System.Object[] battleTabDataAssets = Resources.FindObjectsOfTypeAll(typeof(BattleTabData));
        foreach (BattleTabData datum in battleTabDataAssets) {
            if (newBattleTabData.ContainsKey(datum.tab)) {
                Debug.LogError("You have more than one BattleTabData file sharing reference: " + datum.tab);
                Debug.LogError("The please check file '" + datum.name + "' and file '" + newBattleTabData[datum.tab] + "' and correct this issue.");
                Debug.LogError("The duplicate data file has been ignored.");
                continue;
            }
            newBattleTabData.Add(datum.tab, datum);
        }
        return newBattleTabData;
    }

    /// <summary>
    /// Unlike the other scans, this keeps every LogData asset without a duplicate check, in the
    /// order the scan returns them.
    /// </summary>
    static List<LogData> FindLogData() {
        List<LogData> newLogData = new List<LogData>();
        System.Object[] logDataAssets = Resources.FindObjectsOfTypeAll(typeof(LogData));
        foreach (LogData datum in logDataAssets) {
            newLogData.Add(datum);
        }
        return newLogData;
    }

    /// <summary>
    /// The dictionary only detects duplicate references and supplies the first file's name for the
    /// error message. The returned list keeps the first asset of each reference, in scan order.
    /// </summary>
    static List<ResearchData> FindResearchData() {
        List<ResearchData> newResearchData = new List<ResearchData>();
        Dictionary<ResearchReference, string> researchDataStrings = new Dictionary<ResearchReference, string>();
        System.Object[] researchDataAssets = Resources.FindObjectsOfTypeAll(typeof(ResearchData));
        foreach (ResearchData datum in researchDataAssets) {
            if (researchDataStrings.ContainsKey(datum.researchReference)) {
                Debug.LogError("You have more than one ResearchData file sharing reference: " + datum.researchReference);
                Debug.LogError("The please check file '" + datum.name + "' and file '" + researchDataStrings[datum.researchReference] + "' and correct this issue.");
                Debug.LogError("The duplicate data file has been ignored.");
                continue;
            }
            researchDataStrings.Add(datum.researchReference, datum.name);
            newResearchData.Add(datum);
        }
        return newResearchData;
    }

    /// <summary>
    /// A missing Worker entry is only logged; the dictionary is still returned without it.
    /// </summary>
    public static Dictionary<ResourceType, JobData> FindJobDataAssets(bool ignoreErrors = false) {
        Dictionary<ResourceType, JobData> newJobData = new Dictionary<ResourceType, JobData>();
        System.Object[] jobDataAssets = Resources.FindObjectsOfTypeAll(typeof(JobData));
        foreach (JobData datum in jobDataAssets) {
            if (newJobData.ContainsKey(datum.outputItem)) {
                Debug.LogError("You have more than one JobData file sharing reference: " + datum.outputItem);
                Debug.LogError("The please check file '" + datum.name + "' and file '" + newJobData[datum.outputItem] + "' and correct this issue.");
                Debug.LogError("The duplicate data file has been ignored.");
                continue;
            }
            newJobData.Add(datum.outputItem, datum);
        }
        if (!newJobData.ContainsKey(ResourceType.Worker)) {
            Debug.LogError("You must have at least one JobData file with Output Item set to Worker.");
            Debug.LogError("Please update your data to correct this, or the game will fail to load correctly.");
        }
        return newJobData;
    }

    /// <summary>
    /// Reads only the first ConstantData asset and then breaks, so the fresh dictionary never meets
    /// a duplicate key. With no asset, the dictionary stays empty and the static fields keep their
    /// previous values.
    /// </summary>
    private static Dictionary<ConstantType, float> FindConstantAssets() {
        Dictionary<ConstantType, float> newConstants = new Dictionary<ConstantType, float>();
        System.Object[] constantAssets = Resources.FindObjectsOfTypeAll(typeof(ConstantData));
        foreach (System.Object asset in constantAssets) {
            ConstantData constantData = (ConstantData)asset;
            newConstants.Add(ConstantType.GLOBAL_GAME_SPEED_MODIFIER, constantData.globalGameSpeedModifier);
            newConstants.Add(ConstantType.SAVE_GAME_INTERVAL, constantData.saveGameInterval);
            // Cast to float so it fits the shared dictionary; callers read it back through
            // GetConstant.
            newConstants.Add(ConstantType.STARTING_PAGE, (float)constantData.startingPage);
            gameVersion = constantData.gameVersion;
            prestigeRequirement = constantData.prestigeRequirement;
            prestigeBonus = constantData.prestigeBonus;
            DEV_ANALOG_API_KEY = constantData.devAnalogApiKey;
            PROD_ANALOG_API_KEY = constantData.prodAnalogApiKey;
            break;
        }
        return newConstants;
    }

    /// <summary>
    /// Duplicates are detected by triggerResource, so at most one event unlock is kept per
    /// resource.
    /// </summary>
    static List<EventUnlockData> FindEventUnlockData() {
        List<EventUnlockData> newEventData = new List<EventUnlockData>();
        Dictionary<ResourceType, string> eventDataStrings = new Dictionary<ResourceType, string>();
        System.Object[] eventDataAssets = Resources.FindObjectsOfTypeAll(typeof(EventUnlockData));
        foreach (EventUnlockData datum in eventDataAssets) {
            if (eventDataStrings.ContainsKey(datum.triggerResource)) {
                Debug.LogError("You have more than one EventUnlockData file sharing triggerResource: " + datum.triggerResource);
                Debug.LogError("The please check file '" + datum.name + "' and file '" + eventDataStrings[datum.triggerResource] + "' and correct this issue.");
                Debug.LogError("The duplicate data file has been ignored.");
                continue;
            }
            eventDataStrings.Add(datum.triggerResource, datum.name);
            newEventData.Add(datum);
        }
        return newEventData;
    }

    /// <summary>
    /// Has three outcomes: a found resource assigns its JobData, ResourceType.None assigns null,
    /// and any other missing resource logs errorMessage and leaves jobData unchanged.
    /// </summary>
    public static void UpdateDataForReference(Dictionary<ResourceType, JobData> jobDataLookup, ResourceType resource, ref JobData jobData, string errorMessage = "") {
        if (jobDataLookup.ContainsKey(resource)) {
            jobData = jobDataLookup[resource];
            return;
        }
        if (resource == ResourceType.None) {
            jobData = null;
            return;
        }
        Debug.LogError(errorMessage);
    }

    /// <summary>
    /// Inverse of UpdateDataForReference: a null JobData maps to ResourceType.None, and any other
    /// JobData maps to its output item.
    /// </summary>
    public static void UpdateReferenceForData(ref ResourceType resource, JobData jobData) {
        if (jobData == null) {
            resource = ResourceType.None;
            return;
        }
        resource = jobData.outputItem;
    }

    /// <summary>
    /// Each name list is built fresh from a dictionary in enumeration order, so callers get a
    /// snapshot.
    /// </summary>
    public static IEnumerable<string> GetBattleStageNames() {
        List<string> result = new List<string>();
        foreach (KeyValuePair<string, BattleStageData> valuePair in battleStageData) {
            result.Add(valuePair.Key);
        }
        return result;
    }

    /// <summary>
    /// Returns asset names, the same values GetNameForItem returns and FindReferenceForItemName
    /// compares against.
    /// </summary>
    public static IEnumerable<string> GetItemNames() {
        List<string> result = new List<string>();
        foreach (KeyValuePair<ResourceType, JobData> valuePair in jobData) {
            result.Add(valuePair.Value.name);
        }
        return result;
    }

    public static IEnumerable<string> GetSkillNames() {
        List<string> result = new List<string>();
        foreach (KeyValuePair<string, SkillData> valuePair in skillData) {
            result.Add(valuePair.Key);
        }
        return result;
    }

    public static IEnumerable<string> GetStoreNames() {
        List<string> result = new List<string>();
        foreach (KeyValuePair<string, SkillStoreData> valuePair in skillStoreData) {
            result.Add(valuePair.Key);
        }
        return result;
    }
}
