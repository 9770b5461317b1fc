/*
 * Stores a battle player's four stat entries and starting skills as a ScriptableObject asset, with
 * methods that sync each stat's resource with its JobData and that score the starting skills by
 * effect type. GetDataFromReferences and GetReferencesFromData pass each stat's resource and
 * resourceData to ReferenceDataManager in opposite directions. The five rating getters all go
 * through GetRating, which weighs effect amounts by casting and cooldown time over a 60-second
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Data/Battle/BattlePlayerData")]
public class BattlePlayerData : ScriptableObject {
	[Header("Stats")]
	public PlayerStatData healthStatData;
	public PlayerStatData shieldStatData;
	public PlayerStatData shieldRegenerationStatData;
	public PlayerStatData shieldRecoveryStatData;

	[Header("Skills")]
	public PlayerSkillData skillData;

	[Header("Misc")]
	public bool isPlayerTemplate;
	
	#region referenceData
	public void GetDataFromReferences () {
		// One JobData lookup, keyed by ResourceType, serves all four stat updates, and each error
		// message names its stat so a failed lookup can be traced.
		Dictionary<ResourceType, JobData> jobData = ReferenceDataManager.FindJobDataAssets (true);
		string errorMessage = "Could not find JobData file for BattlePlayerData Health Stat Resource";
		ReferenceDataManager.UpdateDataForReference (jobData, healthStatData.resource, ref healthStatData.resourceData, errorMessage);
		errorMessage = "Could not find JobData file for BattlePlayerData Shield Stat Resource";
		ReferenceDataManager.UpdateDataForReference (jobData, shieldStatData.resource, ref shieldStatData.resourceData, errorMessage);
		errorMessage = "Could not find JobData file for BattlePlayerData Shield Regeneration Stat Resource";
		ReferenceDataManager.UpdateDataForReference (jobData, shieldRegenerationStatData.resource, ref shieldRegenerationStatData.resourceData, errorMessage);
		errorMessage = "Could not find JobData file for BattlePlayerData Shield Recovery Stat Resource";
		ReferenceDataManager.UpdateDataForReference (jobData, shieldRecoveryStatData.resource, ref shieldRecoveryStatData.resourceData, errorMessage);
	}

	public void GetReferencesFromData () {
		ReferenceDataManager.UpdateReferenceForData (ref healthStatData.resource, healthStatData.resourceData);
		ReferenceDataManager.UpdateReferenceForData (ref shieldStatData.resource, shieldStatData.resourceData);
		ReferenceDataManager.UpdateReferenceForData (ref shieldRegenerationStatData.resource, shieldRegenerationStatData.resourceData);
		ReferenceDataManager.UpdateReferenceForData (ref shieldRecoveryStatData.resource, shieldRecoveryStatData.resourceData);
	}
	#endregion
	
	public float GetDamageRating () {
		return GetRating(SkillType.Damage);
	}
	
	public float GetHealRating () {
		return GetRating(SkillType.Heal);
	}
	
	public float GetShieldHealRating () {
		return GetRating(SkillType.ShieldHeal);
	}
	
	public float GetShieldDamageRating () {
		return GetRating(SkillType.ShieldDamage);
	}
	
	public float GetPenetratingDamageRating () {
		return GetRating(SkillType.PenetratingDamage);
	}
	
	/// <summary>
	/// Works in two passes: the first sums the time share of skills lacking the type, and the
	/// second divides each matching effect's rate by the window plus that sum.
	/// </summary>
	private float GetRating (SkillType skillType) {
		float ratingDurationMax = 60f;
		float cooldownPercentTotal = 0;
		float rating = 0;
		
		for (int i = 0; i < skillData.startingSkills.Length; i++) {
			SkillData skillData = this.skillData.startingSkills[i];
			// Null slots in startingSkills are skipped in both passes.
			if (skillData == null) {
				continue;
			}
			
			bool hasSkillType = false;
			for (int j = 0; j < skillData.skillEffects.Count; j++) {
				SkillEffectData skillEffect = skillData.skillEffects[j];
				if (skillEffect.baseSkill.type == skillType) {
					hasSkillType = true;
					break;
				}
			}
			if (!hasSkillType) {
				// A skill with castingTime 2 and cooldownTime 8 adds 60 * 2 / 10 = 12.
				cooldownPercentTotal += (ratingDurationMax * skillData.castingTime) / (skillData.castingTime + skillData.cooldownTime);
			}
		}
		
		for (int i = 0; i < skillData.startingSkills.Length; i++) {
			SkillData skillData = this.skillData.startingSkills[i];
			if (skillData == null) {
				continue;
			}
			
			for (int j = 0; j < skillData.skillEffects.Count; j++) {
				SkillEffectData skillEffect = skillData.skillEffects[j];
				if (skillEffect.baseSkill.type != skillType) {
					continue;
				}
				
				// Damage types drop effects aimed at Self, heal types drop those aimed at
				// Opponent, and other types add nothing. Each continue here moves to the next
				// effect in the inner loop.
				switch (skillEffect.baseSkill.type) {
					case SkillType.Damage:
					case SkillType.ShieldDamage:
					case SkillType.PenetratingDamage:
						if (skillEffect.baseSkill.target == SkillTarget.Self) {
							continue;
						}
						break;
						
					case SkillType.Heal:
					case SkillType.ShieldHeal:
						if (skillEffect.baseSkill.target == SkillTarget.Opponent) {
							continue;
						}
						break;
						
					default:
						continue;
				}
				
				// With SkillAmount 30, castingTime 2, cooldownTime 8 and cooldownPercentTotal 12,
				// this adds 60 * 30 / 10 / 72 = 2.5.
				rating += (ratingDurationMax * skillEffect.SkillAmount) / (skillData.castingTime + skillData.cooldownTime) / (ratingDurationMax + cooldownPercentTotal);
			}
		}
		
		return rating;
	}
}
