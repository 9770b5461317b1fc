/*
 * Asset listing log messages, each tied to a threshold of one trigger resource.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/LogData")]
public class LogData : ScriptableObject {
    public ResourceType logTriggerResource;
    public LogDataEntry[] logEntries;
}

[Serializable]
public class LogDataEntry {
    public float resourceThreshold;
    public string message;
}
