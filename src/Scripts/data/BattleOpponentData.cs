/*
 * A ScriptableObject for a battle opponent: its stats, drops and weighted action sequences. Two
 * methods sync each drop between its ResourceType and its JobData asset through
 * ReferenceDataManager, one in each direction. The rating methods give the weighted amount per
 * second that one skill type deals across all sequences.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Battle/BattleOpponentData")]
public class BattleOpponentData : ScriptableObject
{
	[Header("Name")]
	public string displayName;

	[Header("Max Attributes")]
	public float maxHealth;
	public float maxShield;

	[Header("Shield Regeneration")]
	public float shieldRegenerationRate;
	public float shieldRecoveryTime;

	[Header("Drops")]
	public BattleOpponentDropData[] drops;

	[Header("Action Sequences")]
	public BattleOpponentActionSequenceData[] sequences;

	/// <summary>
	/// drop is a class instance, so passing its field by ref updates the element held in the array.
	/// </summary>
	public void GetDataFromReferences()
	{
		Dictionary<ResourceType, JobData> jobData = ReferenceDataManager.FindJobDataAssets(true);
		for (int i = 0; i < drops.Length; i++) {
			BattleOpponentDropData drop = drops[i];
			string errorMessage = "Could not find JobData file for " + displayName + " Drop " + i + "'s resource (" + drop.resource + ")";
			ReferenceDataManager.UpdateDataForReference(jobData, drop.resource, ref drop.resourceData, errorMessage);
		}
	}

	public void GetReferencesFromData()
	{
		for (int i = 0; i < drops.Length; i++) {
			BattleOpponentDropData drop = drops[i];
			ReferenceDataManager.UpdateReferenceForData(ref drop.resource, drop.resourceData);
		}
	}
	
	public float GetDamageRating() {
		return GetOpponentRating(SkillType.Damage);
	}
	
	public float GetHealRating() {
		return GetOpponentRating(SkillType.Heal);
	}
	
	public float GetShieldHealRating() {
		return GetOpponentRating(SkillType.ShieldHeal);
	}
	
	public float GetShieldDamageRating() {
		return GetOpponentRating(SkillType.ShieldDamage);
	}
	
	public float GetPenetratingDamageRating() {
		return GetOpponentRating(SkillType.PenetratingDamage);
	}

	/// <summary>
	/// Time counts every action, including those with no skill, so idle actions lower the rate.
	/// Example: one sequence of weight 2 with a 1 s action dealing 10 damage to the Opponent and a
	/// 3 s action with no skill gives 20 / 8 = 2.5. With no actions the float division is 0 / 0.
	/// </summary>
	private float GetOpponentRating(SkillType skillType) {
		float totalTime = 0;
		float totalAmount = 0;

		for (int i = 0; i < sequences.Length; i++) {
			BattleOpponentActionSequenceData sequence = sequences[i];
			for (int j = 0; j < sequence.actions.Length; j++) {
				BattleOpponentActionData action = sequence.actions[j];
				totalTime += action.timeToExecute * sequence.weight;
				if (action.skill == null) {
					continue;
				}
				for (int k = 0; k < action.skill.skillEffects.Count; k++) {
					SkillEffectData effect = action.skill.skillEffects[k];
					if (effect.baseSkill.type == skillType) {
						// Damage types count only when not aimed at the Player, and heal types
						// only when not aimed at the Opponent. The continue statements skip to the
						// next effect, and the default case drops Interrupt.
						switch (effect.baseSkill.type) {
							case SkillType.Damage:
							case SkillType.ShieldDamage: 
							case SkillType.PenetratingDamage:
								if (effect.baseSkill.target == SkillTarget.Player) {
									continue;
								}
								break;
							case SkillType.Heal:
							case SkillType.ShieldHeal:
								if (effect.baseSkill.target == SkillTarget.Opponent) {
									continue;
								}
								break;
							default: 
								continue;
						}
						totalAmount += effect.SkillAmount * sequence.weight;
					}
				}
			}
		}
		return totalAmount / totalTime;
	}
}
