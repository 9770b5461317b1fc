/*
 * A ScriptableObject asset for one skill effect: what it does, whom it targets, its behaviour,
 * amount and duration. It also has helpers that produce the type name and the sign shown beside
 * the amount.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Battle/BaseSkillData")]
public class BaseSkillData : ScriptableObject
{
	public SkillType type;
	public SkillTarget target;
	public SkillBehaviour behaviour;

	[Space(10)]
	public float amount;
	public float duration;
	
	/// <summary>
	/// Any type not listed shows as "???".
	/// </summary>
	public string GetDisplayNameForType()
	{
		switch (type)
		{
			case SkillType.Damage: return "Damage";
			case SkillType.Heal: return "Heal";
			case SkillType.Interrupt: return "Interrupt";
			case SkillType.PenetratingDamage: return "Penetrating Damage";
			case SkillType.ShieldDamage: return "Shield Damage";
			case SkillType.ShieldHeal: return "Shield Heal";
		}

		return "???";
	}
	
	/// <summary>
	/// Damage-like types show "+" against the Opponent and "-" otherwise. Heal and ShieldHeal
	/// reverse this, so Heal on the Player shows "+". Interrupt shows no sign.
	/// </summary>
	public string GetDisplayOperatorForTarget()
	{
		bool isReversedOperatorType = false;

		switch (type)
		{
			case SkillType.Interrupt: return string.Empty;
			case SkillType.Heal:
			case SkillType.ShieldHeal:
				isReversedOperatorType = true;
				break;
		}

		if (target == SkillTarget.Opponent)
		{
			return isReversedOperatorType ? "-" : "+";
		}

		return isReversedOperatorType ? "+" : "-";
	}
}
