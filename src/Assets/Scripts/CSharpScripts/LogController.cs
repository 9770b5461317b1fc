/*
 * Tracks which story log entries the player has unlocked, when they were unlocked, and the order
 * to show them in. CheckForNewLogs is polled with the current resources. For each LogData it
 * unlocks consecutive entries whose lifetime-resource thresholds are met, then flushes messages
 * queued through AddLogMessage, and returns what was unlocked in that call. Each unlock appends
 * its text to logMessages and its reference to logUnlockTimeReference at the same position, and
 * records a first-seen time in logUnlockTime. GetSortedLogs uses those times to order the
 * messages, and they move to and from saves as LogUnlock pairs. Notifications share a cooldown
 * that only drains while UpdateTimers is ticked.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class LogController {
    private const string NEW_LOG_TEXT = "New log available.";
    /// <summary>
    /// Keyed by log reference. Holds the first time each reference was unlocked or loaded, and is
    /// what GetLogUnlockList exports.
    /// </summary>
    public Dictionary<string, DateTime> logUnlockTime; 
    /// <summary>
    /// Parallel to logMessages: the reference at index n belongs to the message at index n, which
    /// is how GetSortedLogs maps times back to text.
    /// </summary>
    public List<string> logUnlockTimeReference;
    public List<string> logMessages;

    public List<LogData> logData;

    /// <summary>
    /// One slot per LogData, matched by list position, holding the index of the next entry to
    /// unlock; a value equal to the entry count means that log is finished.
    /// </summary>
    public List<int> lastUnlockedLogIndices;

    /// <summary>
    /// Parallel queues filled together by AddLogMessage and drained together by CheckForNewLogs.
    /// </summary>
    public List<string> pendingLogMessages;
    public List<string> pendingLogMessagesReferences;
    private static LogController instance;

    private const float LOG_NOTIFICATION_COOLDOWN = 3f;
    private float logNotificationTimer = 0f;
    /// <summary>
    /// Starts true, so no notification is posted until LogNotificationSuppression is set to false.
    /// </summary>
    private bool logNotificationsSuppressed = true;

    public LogController(List<LogData> logData) {
        this.logData = logData;
        if (logUnlockTime == null) {
            logUnlockTime = new Dictionary<string, DateTime>();
        }
        logUnlockTimeReference = new List<string>();
        pendingLogMessages = new List<string>();
        pendingLogMessagesReferences = new List<string>();
        lastUnlockedLogIndices = new List<int>();
        logMessages = new List<string>();
        for (int i = 0; i < logData.Count; i++) {
            lastUnlockedLogIndices.Add(0);
        }
        // The most recently constructed controller becomes the one GetInstance returns.
        instance = this;
    }

    /// <summary>
    /// The timer may dip below zero; CreateNotificationForLog only needs it at or below zero.
    /// </summary>
    public void UpdateTimers(float deltaTime) {
        if (logNotificationTimer > 0f) {
            logNotificationTimer -= deltaTime;
        }
    }

    /// <summary>
    /// For example, source "LogData", reference "X" and tier 2 give "LogData_X_2".
    /// </summary>
    public static string GetLogReference(string source, string reference, int tier) {
        return source + "_" + reference + "_" + tier.ToString();
    }

    public static LogController GetInstance() {
        if (instance != null) {
            return instance;
        }
        return null;
    }

    public List<string> CheckForNewLogs(ResourceCollection resourceCollection) {
        List<string> messages = new List<string>();
        for (int i = 0; i < logData.Count; i++) {
            LogData logDatum = logData[i];
            // Skips logs whose entries are all unlocked, which also keeps the entry index inside
            // the array.
            if (lastUnlockedLogIndices[i] >= logDatum.logEntries.Length) continue;
            LogDataEntry logDataEntry = logDatum.logEntries[lastUnlockedLogIndices[i]];
            ProcessLogDataEntry(logDatum, logDataEntry, resourceCollection, messages, i);
        }
        if (pendingLogMessages.Count > 0) {
            for (int i = 0; i < pendingLogMessages.Count; i++) {
                string message = pendingLogMessages[i];
                // An empty message is dropped together with its reference, so neither parallel
                // list gains an entry.
                if (message == string.Empty) continue;
                logMessages.Add(message);
                logUnlockTimeReference.Add(pendingLogMessagesReferences[i]);
                messages.Add(message);
                CreateNotificationForLog(message);
            }
            // Both queues are cleared together so their positions stay aligned for the next batch.
            pendingLogMessagesReferences.Clear();
            pendingLogMessages.Clear();
        }
        return messages;
    }

    /// <summary>
    /// Recurses to the next entry after each unlock, so several tiers can open in one call. With
    /// thresholds 10, 50 and 200 and a lifetime quantity of 60, tiers 1 and 2 unlock and the
    /// recursion stops at 200, or earlier at the last entry.
    /// </summary>
    void ProcessLogDataEntry(LogData logDatum, LogDataEntry logDataEntry, ResourceCollection resourceCollection, List<string> messages, int i) {
        if (resourceCollection.GetLifetimeResourceQuantity(logDatum.logTriggerResource) >= logDataEntry.resourceThreshold) {
            logMessages.Add(logDataEntry.message);
            lastUnlockedLogIndices[i] += 1;
            messages.Add(logDataEntry.message);
            CreateNotificationForLog(logDataEntry.message);
            // Built after the increment, so the first entry of a log gets tier 1.
            string logReference = GetLogReference("LogData", logDatum.logTriggerResource.ToString(), lastUnlockedLogIndices[i]);
            // Keeps an existing time, such as one added by LoadLogUnlockList, instead of
            // overwriting it.
            if (!logUnlockTime.ContainsKey(logReference)) {
                logUnlockTime.Add(logReference, DateTime.Now);
            }
            logUnlockTimeReference.Add(logReference);
            if (lastUnlockedLogIndices[i] >= logDatum.logEntries.Length) return;
            ProcessLogDataEntry(logDatum, logDatum.logEntries[lastUnlockedLogIndices[i]], resourceCollection, messages, i);
        }
    }

    /// <summary>
    /// The unlock time is stamped now, but the message only reaches logMessages on the next
    /// CheckForNewLogs.
    /// </summary>
    public void AddLogMessage(string message, string logReference = "") {
        pendingLogMessages.Add(message);
        pendingLogMessagesReferences.Add(logReference);
        if (!logUnlockTime.ContainsKey(logReference)) {
            logUnlockTime.Add(logReference, DateTime.Now);
        }
    }

    /// <summary>
    /// Posts a generic notice instead of the log text, at most once per three-second cooldown.
    /// Calls made during the cooldown are dropped, not queued.
    /// </summary>
    public void CreateNotificationForLog(string message) {
        if (!logNotificationsSuppressed && !string.IsNullOrEmpty(message) && logNotificationTimer <= 0f) {
            logNotificationTimer = LOG_NOTIFICATION_COOLDOWN;
            NotificationManager.GetInstance().AddMessage(NEW_LOG_TEXT);
        }
    }

    public bool LogNotificationSuppression {
        set { logNotificationsSuppressed = value; }
    }

    public List<LogUnlock> GetLogUnlockList() {
        List<LogUnlock> result = new List<LogUnlock>();
        foreach (KeyValuePair<string, DateTime> valuePair in logUnlockTime){
            result.Add(new LogUnlock(valuePair.Key, valuePair.Value));
        }
        return result;
    }

    /// <summary>
    /// Dictionary.Add throws on a reference that is already present, so this expects references not
    /// yet recorded in this controller.
    /// </summary>
    public void LoadLogUnlockList(List<LogUnlock> logUnlockList) {
        if (logUnlockTime == null) {
            logUnlockTime = new Dictionary<string, DateTime>();
        }
        for (int i = 0; i < logUnlockList.Count; i++) {
            logUnlockTime.Add(logUnlockList[i].logReference, logUnlockList[i].unlockTime);
        }
    }

    /// <summary>
    /// Orders messages by unlock time, oldest first. A reference with no message logged this
    /// session, such as one that was only loaded, is left out because IndexOf finds no position for
    /// it.
    /// </summary>
    public List<string> GetSortedLogs() {
        List<KeyValuePair<string, System.DateTime>> unlockedLogs = logUnlockTime.ToList();
        unlockedLogs.Sort((pair1, pair2) => pair1.Value.CompareTo(pair2.Value));

        List<string> sortedLogs = new List<string>();
        for (int i = 0; i < unlockedLogs.Count; i++) {
            KeyValuePair<string, System.DateTime> pair = unlockedLogs[i];
            int index = logUnlockTimeReference.IndexOf(pair.Key);
            if (index >= 0 && index < logMessages.Count) {
                sortedLogs.Add(logMessages[index]);
            }
        }
        return sortedLogs;
    }
}


/// <summary>
/// Serializable reference-and-time pair used to carry logUnlockTime entries in and out of saved
/// data.
/// </summary>
[System.Serializable]
public class LogUnlock {
    public string logReference;
    public System.DateTime unlockTime;

    public LogUnlock(string logReference, System.DateTime unlockTime) {
        this.logReference = logReference;
        this.unlockTime = unlockTime;
    }
}
