using System;
using System.Collections.Generic;
using Velrilix.Library.Analog.Events;
using Velrilix.Library.Analog.Events.Base;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Static entry point that sends each gameplay event to both Unity Analytics and the Analog sender,
/// with matching parameter names.
/// </summary>
public class AnalyticsController
{
    /// <summary>
    /// These strings are the event and parameter names as reported. Renaming one changes the data
    /// seen downstream.
    /// </summary>
    private static class AnalyticsKeys
    {
        // Identitfiers
        public static string ADJUST_COMBAT_UNLOCK = "YOUR_ADJUST_EVENT_TOKEN";

        // Event Types
        public static string EVENT_TYPE = "player_action";

        // Event Names
        public static string JOB_UPGRADE_EVENT_NAME = "job_upgrade_purchase";
        public static string SKILL_STORE_EVENT_NAME = "skill_store_purchase";
        public static string RESEARCH_EVENT_NAME = "research_purchase";
        public static string COMBAT_EVENT_NAME = "combat";
        public static string PRESTIGE_EVENT_NAME = "prestige";
        public static string RESET_PROGRESS = "reset_progress";

        // User Info
        public static string PLATFORM = "platform";
        public static string OS_VERSION = "os_version";
        public static string CREATED_AT = "created_at";

        // Upgrades/Research
        public static string UPGRADE_RESOURCE = "upgrade_resource";
        public static string UPGRADE_COST = "upgrade_cost";
        public static string INCREMENT_NUMBER = "increment_number";
        public static string UPGRADE_TYPE = "upgrade_type";
        public static string JOB_NAME = "job_name";
        public static string NEXT_UPGRADE_VALUE = "next_upgrade_value";
        public static string SKILL_NAME = "skill_name";
        public static string STORE_NAME = "store_name";
        public static string RESEARCH_NAME = "research_name";

        // Combat
        public static string STAGE_NAME = "stage_name";
        public static string ENEMY_NAME = "enemy_name";
        public static string BATTLE_START = "battle_start";

        // Combat Stats
        public static string BATTLE_STATS = "battle_stats";
        public static string SKILL_SLOTS = "skill_slots";
        public static string ACTIVE_SKILLS = "active_skills";
        public static string SKILL_USE_DATA = "skill_use_data";
        public static string PLAYER_WON = "player_won";

        // Prestige
        public static string PAST_PRESTIGE_CHERRIES = "past_prestige_cherries";
        public static string PRESTIGE_LEVEL = "prestige_level";
        public static string PRESTIGE_CHERRIES = "prestige_cherries";
    }

    /// <summary>
    /// Checked by the send helpers and the ad, app-open and combat-unlock methods. LogInstall and
    /// Analytics.SetUserId do not check it.
    /// </summary>
    private static bool preventLogging;

    private static AnalyticsController instance;

    private Main main;

    /// <summary>
    /// Static setter for logging prevention.
    /// </summary>
    /// <param name="status">The status of logging prevention.</param>
    public static void SetLoggingPrevention(bool status)
    {
        preventLogging = status;
    }

    /// <summary>
    /// Methods for creating and logging in for all necessary events.
    /// </summary>
    /// <param name="jobName">The name of the job being upgraded.</param>
    /// <param name="upgradeType">The type of upgrade being purchased, rate or cost.</param>
    /// <param name="nextUpgradeValue">The value of the next upgrade.</param>
    /// <param name="upgradeLevel">The upgrade purchase number that is being purchased.</param>
    /// <param name="upgradeCost">The cost of the upgrade.</param>
    /// <param name="upgradeResource">The meta resource upgrade is bought with.</param>
    public static void LogJobUpgradePurchase(ResourceType jobName, JobUpgradeType upgradeType, float nextUpgradeValue, int upgradeLevel, float upgradeCost, ResourceType upgradeResource)
    {
        var userInfo = GetUserInfo();
        var unityEventParameters = new Dictionary<string, object>();

        var analyticsEvent = new GenericEvent(AnalyticsKeys.EVENT_TYPE, AnalyticsKeys.JOB_UPGRADE_EVENT_NAME);

        // Each key may be added only once per event, because the Unity parameter dictionary uses
        // Add, which throws on a repeated key. The timestamp is local time formatted with the
        // current culture.
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.CREATED_AT, DateTime.Now.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.OS_VERSION, userInfo.osVersion);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_TYPE, upgradeType.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.JOB_NAME, ReferenceDataManager.GetNameForItem(jobName));
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.INCREMENT_NUMBER, upgradeLevel);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.NEXT_UPGRADE_VALUE, nextUpgradeValue);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_RESOURCE, ReferenceDataManager.GetNameForItem(upgradeResource));
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_COST, upgradeCost);

        // Runs even when logging is prevented, since only the two send helpers check the flag.
        Analytics.SetUserId(userInfo.userId);

        // Unity is sent first, then Analog, and each helper checks preventLogging on its own.
        CreateUnityLog(AnalyticsKeys.JOB_UPGRADE_EVENT_NAME, unityEventParameters);
        CreateAnalogLog(analyticsEvent);
    }

    /// <summary>
    /// Methods for creating and logging in for all necessary events.
    /// </summary>
    /// <param name="storeName">The name of the store that holds the skill being upgraded.</param>
    /// <param name="storeIncrement">The current increment of the store.</param>
    /// <param name="skillName">The name of the skill being upgraded.</param>
    /// <param name="upgradeCost">The cost of the upgrade.</param>
    /// <param name="upgradeResource">The meta resource upgrade is bought with.</param>
    public static void LogSkillStorePurchase(string storeName, int storeIncrement, string skillName, float upgradeCost, ResourceType upgradeResource)
    {
        var userInfo = GetUserInfo();
        var unityEventParameters = new Dictionary<string, object>();

        var analyticsEvent = new GenericEvent(AnalyticsKeys.EVENT_TYPE, AnalyticsKeys.SKILL_STORE_EVENT_NAME);

        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.CREATED_AT, DateTime.Now.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.OS_VERSION, userInfo.osVersion);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_RESOURCE, ReferenceDataManager.GetNameForItem(upgradeResource));
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_COST, upgradeCost);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.INCREMENT_NUMBER, storeIncrement);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.SKILL_NAME, skillName);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.STORE_NAME, storeName);

        Analytics.SetUserId(userInfo.userId);

        CreateUnityLog(AnalyticsKeys.SKILL_STORE_EVENT_NAME, unityEventParameters);
        CreateAnalogLog(analyticsEvent);
    }

    /// <summary>
    /// Methods for creating and logging in for all necessary events.
    /// </summary>
    /// <param name="researchName">The name of the research being purchased.</param>
    /// <param name="researchIncrement">Current increment of the research.</param>
    /// <param name="upgradeCost">The cost of the research.</param>
    /// <param name="upgradeResource">The meta resource research is bought with.</param>
    public static void LogResearchPurchase(string researchName, int researchIncrement, float upgradeCost, ResourceType upgradeResource)
    {
        var userInfo = GetUserInfo();
        var unityEventParameters = new Dictionary<string, object>();

        var analyticsEvent = new GenericEvent(AnalyticsKeys.EVENT_TYPE, AnalyticsKeys.RESEARCH_EVENT_NAME);

        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.CREATED_AT, DateTime.Now.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.OS_VERSION, userInfo.osVersion);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_RESOURCE, ReferenceDataManager.GetNameForItem(upgradeResource));
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.UPGRADE_COST, upgradeCost);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.INCREMENT_NUMBER, researchIncrement);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.RESEARCH_NAME, researchName);

        Analytics.SetUserId(userInfo.userId);

        CreateUnityLog(AnalyticsKeys.RESEARCH_EVENT_NAME, unityEventParameters);
        CreateAnalogLog(analyticsEvent);
    }

    /// <summary>
    /// Methods for creating and logging in for all necessary events.
    /// </summary>
    /// <param name="combatLog">The combat data being sent.</param>
    public static void LogCombat(CombatLog combatLog)
    {
        var userInfo = GetUserInfo();
        var unityEventParameters = new Dictionary<string, object>();

        var analyticsEvent = new GenericEvent(AnalyticsKeys.EVENT_TYPE, AnalyticsKeys.COMBAT_EVENT_NAME);

        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.CREATED_AT, DateTime.Now.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.OS_VERSION, userInfo.osVersion);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.STAGE_NAME, combatLog.stageName);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.ENEMY_NAME, combatLog.enemyName);
        // Sent as a single comma-separated string in the order HP, shield, regeneration, shield
        // downtime.
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.BATTLE_STATS, combatLog.StatList);
        // Formatted with the current culture, like CREATED_AT.
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.BATTLE_START, combatLog.combatStart.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.SKILL_SLOTS, combatLog.skillSlotsUnlocked);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.ACTIVE_SKILLS, combatLog.ActiveSkills);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.SKILL_USE_DATA, combatLog.SkillUseData);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.PLAYER_WON, combatLog.playerWon);

        Analytics.SetUserId(userInfo.userId);

        CreateUnityLog(AnalyticsKeys.COMBAT_EVENT_NAME, unityEventParameters);
        CreateAnalogLog(analyticsEvent);
    }

    /// <summary>
    /// Methods for creating and logging in for all necessary events.
    /// </summary>
    /// <param name="prestigeLevel">The current prestige level.</param>
    /// <param name="prestigeCherries">The amount of cherries received for the prestige.</param>
    /// <param name="pastCherries">The amount of cherries the player had before the prestige.</param>
    public static void LogPrestige(int prestigeLevel, int prestigeCherries, int pastCherries)
    {
        var userInfo = GetUserInfo();
        var unityEventParameters = new Dictionary<string, object>();

        var analyticsEvent = new GenericEvent(AnalyticsKeys.EVENT_TYPE, AnalyticsKeys.PRESTIGE_EVENT_NAME);

        // Unlike the other events, this one does not include the OS version.
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.CREATED_AT, DateTime.Now.ToString());
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.PRESTIGE_LEVEL, prestigeLevel);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.PRESTIGE_CHERRIES, prestigeCherries);
        AddEventContext(analyticsEvent, unityEventParameters, AnalyticsKeys.PAST_PRESTIGE_CHERRIES, pastCherries);

        Analytics.SetUserId(userInfo.userId);

        CreateUnityLog(AnalyticsKeys.PRESTIGE_EVENT_NAME, unityEventParameters);
        CreateAnalogLog(analyticsEvent);
    }

    /// <summary>
    /// Methods for creating and logging in for all necessary events.
    /// </summary>
    public static void LogProgressReset()
    {
        var userInfo = GetUserInfo();
        var unityEventParameters = new Dictionary<string, object>();

        // This event carries no parameters. userInfo is used only for the user id.
        var analyticsEvent = new GenericEvent(AnalyticsKeys.EVENT_TYPE, AnalyticsKeys.RESET_PROGRESS);

        Analytics.SetUserId(userInfo.userId);

        CreateUnityLog(AnalyticsKeys.RESET_PROGRESS, unityEventParameters);
        CreateAnalogLog(analyticsEvent);
    }

    public static void LogAdStart()
    {
        if (preventLogging) return;

        // The ad events skip the helpers, so they go to Analog only and never to Unity Analytics.
        var adRequest = new AdRequest("rewarded", "unityads", string.Empty);
        
        Main.analog.Send(adRequest);

        Debug.Log("Logging Ad Request");
    }

    public static void LogAdResponse(AdResponse.Status status)
    {
        if (preventLogging) return;

        var adResponse = new AdResponse("rewarded", "unityads", status, string.Empty);

        Main.analog.Send(adResponse);

        Debug.Log("Logging Ad Response");
    }

    public static void LogInstall()
    {
        // Does not check preventLogging, so the install event is always sent.
        ApplicationInstall installEvent = new ApplicationInstall();
        Main.analog.Send(installEvent);
        Debug.Log("Logging Analog Install");
    }

    public static void LogAppOpen()
    {
        if (preventLogging) return;

        ApplicationOpen openEvent = new ApplicationOpen();
        Main.analog.Send(openEvent);
        Debug.Log("Logging Analog App Open");
    }

    public static void LogCombatUnlock()
    {
        if (preventLogging) return;

        // Sent only to Adjust, not to Unity or Analog.
        var adjustEvent = new com.adjust.sdk.AdjustEvent(AnalyticsKeys.ADJUST_COMBAT_UNLOCK);

        com.adjust.sdk.Adjust.trackEvent(adjustEvent);

        Debug.Log("LOGGING COMBAT UNLOCK TO ADJUST.IO");
    }

    /// <summary>
    /// Method for holding the adding of context to an event.
    /// </summary>
    /// <param name="analyticsEvent">Analog event to add param to.</param>
    /// <param name="unityEventContext">Unity param dict to add param to.</param>
    /// <param name="eventName">The name of the parameter to be added.</param>
    /// <param name="eventData">The parameter data to be added.</param>
    private static void AddEventContext(BaseEvent analyticsEvent, Dictionary<string, object> unityEventContext, string eventName, int eventData)
    {
        // Analyitics
        unityEventContext.Add(eventName, eventData);

        // Analog
        analyticsEvent.AddEventData(eventName, eventData);
    }

    /// <summary>
    /// Method for holding the adding of context to an event.
    /// </summary>
    /// <param name="analyticsEvent">Analog event to add param to.</param>
    /// <param name="unityEventContext">Unity param dict to add param to.</param>
    /// <param name="eventName">The name of the parameter to be added.</param>
    /// <param name="eventData">The parameter data to be added.</param>
    private static void AddEventContext(BaseEvent analyticsEvent, Dictionary<string, object> unityEventContext, string eventName, float eventData)
    {
        // Analyitics
        unityEventContext.Add(eventName, eventData);

        // Analog
        analyticsEvent.AddEventData(eventName, eventData);
    }

    /// <summary>
    /// Method for holding the adding of context to an event.
    /// </summary>
    /// <param name="analyticsEvent">Analog event to add param to.</param>
    /// <param name="unityEventContext">Unity param dict to add param to.</param>
    /// <param name="eventName">The name of the parameter to be added.</param>
    /// <param name="eventData">The parameter data to be added.</param>
    private static void AddEventContext(BaseEvent analyticsEvent, Dictionary<string, object> unityEventContext, string eventName, bool eventData)
    {
        // Analyitics
        unityEventContext.Add(eventName, eventData);

        // Analog
        analyticsEvent.AddEventData(eventName, eventData);
    }

    /// <summary>
    /// Method for holding the adding of context to an event.
    /// </summary>
    /// <param name="analyticsEvent">Analog event to add param to.</param>
    /// <param name="unityEventContext">Unity param dict to add param to.</param>
    /// <param name="eventName">The name of the parameter to be added.</param>
    /// <param name="eventData">The parameter data to be added.</param>
    private static void AddEventContext(BaseEvent analyticsEvent, Dictionary<string, object> unityEventContext, string eventName, string eventData)
    {
        // Analyitics
        unityEventContext.Add(eventName, eventData);

        // Analog
        analyticsEvent.AddEventData(eventName, eventData);
    }

    /// <summary>
    /// A method for returning a UserInformationLog.
    /// </summary>
    /// <returns></returns>
    private static UserInformationLog GetUserInfo()
    {
        // Built fresh on every call from Main's static fields and the current device.
        return new UserInformationLog(
            Main.userId,
            Application.platform.ToString(),
            SystemInfo.operatingSystem,
            Main.GAME_VERSION);
    }

    /// <summary>
    /// A method for creating and logging the unity log.
    /// </summary>
    /// <param name="eventName">The name of the unity event.</param>
    /// <param name="eventData">The data for the unity event.</param>
	private static void CreateUnityLog(string eventName, IDictionary<string, object> eventData)
    {
        if (preventLogging) return;

        // The result is only written to the debug log. A failed send is not retried or reported.
        var result = Analytics.CustomEvent(eventName, eventData);

        Debug.Log("LOGGING TO UNITY: " + eventName);
        Debug.Log("RESULT: " + result);
    }

    /// <summary>
    /// A method for creating and logging the analog log.
    /// </summary>
    /// <param name="analyticsEvent">The Analog event to be logged.</param>
    private static void CreateAnalogLog(BaseEvent analyticsEvent)
    {
        if (preventLogging) return;

        Main.analog.Send(analyticsEvent);

        Debug.Log("LOGGING TO ANALOG: " + analyticsEvent.event_info.name);
    }
}
