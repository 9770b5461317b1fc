/*
 * Skill store asset with a name, an unlock flag, an optional text color and an ordered list of
 * entries. Each entry sells a skill for an amount of one resource, shows a purchase hint and may
 * unlock a UI element, research or a job, with messages. GetEntry clamps its index into the list,
 * so purchases beyond the end keep offering the final entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Battle/SkillStoreData")]
public class SkillStoreData : ScriptableObject {
	public static readonly Color DEFAULT_COLOR = Color.black;

	[Header("Store")]
	public string displayName;
	public bool startUnlocked;

	[Header("Text Color")]
	public bool useCustomTextColor;
	public Color customTextColor;

	[Header("Entries")]
	public List<SkillStoreEntry> storeEntries;

	/// <summary>
	/// Entry on sale after the given number of purchases; past the last entry, the last entry.
	/// </summary>
	public SkillStoreEntry GetEntry(int index) {
		// With 3 entries, index 5 gives min(5, 2) = 2 and index -1 gives 0. An empty list clamps
		// to 0 and then throws.
		return storeEntries[Mathf.Max(0, Mathf.Min(index, storeEntries.Count - 1))];
	}
}

[Serializable]
public class SkillStoreEntry {
	public SkillData skill;
	public ResourceType costResource;
	public float costAmount;
	public string purchaseHint;
	public SkillStoreUnlocks unlocks;
}

[Serializable]
public class SkillStoreUnlocks {
	public JobRevealModule uiElementToUnlock;
	public ResourceType uiUnlockJob;
	public ResearchReference researchToUnlock;
	public ResourceType jobToUnlock;
	public string notificationMessage;
	public string logMessage;
}
