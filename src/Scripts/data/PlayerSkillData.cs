/*
 * Starting skill loadout: a base slot count and the initial skills.
 */
using System;

[Serializable]
public class PlayerSkillData {
	public int baseSlots;
	public SkillData[] startingSkills;
}
