/*
 * One upgrade slot of a job, holding its type and its disabled, locked and revealed flags. It also
 * holds the upgrade resource, base max level, cost and value curves, unlock price, target job and
 * slot, and messages triggered at set levels.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class JobUpgradeData {
    public JobUpgradeType upgradeType;
    public bool disabled;
    public bool locked;
    public bool revealed;

    public ResourceType upgradeResource;
    public int baseMaxLevel;
    public JobUpgradeCurve costCurve;
    public JobUpgradeCurve valueCurve;

    public float unlockCost;
    public ResourceType unlockResource;

    public ResourceType targetJob;
    public int targetJobUpgradeSlot;

    public List<JobUpgradeMessageData> messageData;
}

[Serializable]
public class JobUpgradeMessageData {
    public int levelTrigger;
    public string logMessage;
    public string notificationMessage;
}
