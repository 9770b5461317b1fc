using System;

/// <summary>
/// Data class for serializing information about a Job upgrade
/// </summary>
/// <remarks>
/// Allows deserialization of a Job upgrade's escence so the JobUpgrade
/// can be reconstructed after potentially destructive Unity state changes.
/// </remarks>
[Serializable]
public class JobUpgradeSaveData {
	/// <summary>
	/// Public fields are serialized as they are; the constructor sets all four and checks none of
	/// them.
	/// </summary>
	public int level;
	public bool locked;
	public bool revealed;
	public int maxLevelBonus;

	public JobUpgradeSaveData(int level, bool locked, bool revealed, int maxLevelBonus) {
		this.level = level;
		this.locked = locked;
		this.revealed = revealed;
		this.maxLevelBonus = maxLevelBonus;
	}
}
