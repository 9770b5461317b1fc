/*
 * Battle skill asset holding a display name and tier, a list of effects, cooldown and casting
 * times, and its ammo settings. SkillEffectData wraps one base skill and builds its description
 * text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Battle/SkillData")]
public class SkillData : ScriptableObject {
	[Header("Name")]
	public string displayName;
	public int tier;

	[Header("Effects")]
	public List<SkillEffectData> skillEffects;

	[Header("Timing")]
	public float cooldownTime;
	public float castingTime;

	[Header("Ammo")]
	public float ammo;
	public ResourceType ammoResource;
	public float ammoCostPerUse;

	public bool UsesAmmoResource {
		// Ammo is drawn from a resource only when ammoResource is set to something other than
		// None.
		get { return ammoResource != ResourceType.None; }
	}
}

[Serializable]
public class SkillEffectData {
	public BaseSkillData baseSkill;

	public float SkillAmount {
		get { return baseSkill.amount; }
	}

	public string Description {
		get {
			// Interrupt effects show only the type name. Any other effect shows the target
			// operator, then the amount, a space and the type name, so an amount of 5 appears as
			// that operator followed by "5" and the name.
			if (baseSkill.type == SkillType.Interrupt) {
				return baseSkill.GetDisplayNameForType();
			}
			return baseSkill.GetDisplayOperatorForTarget() + SkillAmount + " " + baseSkill.GetDisplayNameForType();
		}
	}
}
