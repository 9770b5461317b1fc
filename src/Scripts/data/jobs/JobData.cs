/*
 * Job asset describing the output item, the inputs, base time and item cap, and placement by page,
 * tab and sort order. It also holds worker settings, the unlock, boost and upgrade modules, and
 * the panel style flags and colors.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/JobData")]
public class JobData : ScriptableObject {
    [Header("Item")]
    public ResourceType outputItem;
    public List<ItemWithQuantity> inputItems;
    public float baseTime;
    public float baseItemCap;
    public bool startUnlocked;

    [Header("Placement")]
    public GamePage gamePage;
    public ProductionTab productionTab;
    public int panelSortPriority;

    [Header("Workers")]
    public bool hasWorkers;
    public bool hasDetails;
    public float baseWorkerCap;
    public float baseWorkerEfficiency;
    public float baseRate;

    [Header("Modules")]
    public JobUnlockData jobUnlockData;
    public JobBoostData jobBoostData;
    public JobUpgradeData[] jobUpgradeSet;

    [Header("Panel")]
    public bool isSimplified;
    public bool isAdJob;
    public bool isPrestigeJob;
    public JobCustomColorData colorData;
}
