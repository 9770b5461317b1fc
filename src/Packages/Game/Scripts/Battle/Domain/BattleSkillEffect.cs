/*
 * Turns one configured skill effect into the values the combatants need: whether it hits the user
 * or the opponent, a signed amount, whether it interrupts, and which part of health it reaches.
 */
using UnityEngine;

namespace Game.Battle
{
    public class BattleSkillEffect
    {
        private SkillType type;
        private SkillTarget target;
        private SkillBehaviour behaviour;
        private float amount;
        private float duration;

        public BattleSkillEffect(SkillEffectData skillEffectData)
        {
            type = skillEffectData.baseSkill.type;
            target = skillEffectData.baseSkill.target;
            behaviour = skillEffectData.baseSkill.behaviour;
            duration = skillEffectData.baseSkill.duration;
            amount = skillEffectData.SkillAmount;
        }

        public bool SelfTargeting
        {
            get { return target == SkillTarget.Self; }
        }

        public float Amount
        {
            get
            {
                // Heals are negated so that BattleHealth's subtraction raises the value instead of
                // lowering it. A Heal of 10 becomes -10.
                return IsHeal ? -amount : amount;
            }
        }

        public bool IsInterrupt
        {
            get { return type == SkillType.Interrupt; }
        }

        public bool IsHeal
        {
            get
            {
                switch (type)
                {
                    case SkillType.Heal:
                    case SkillType.ShieldHeal:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public BattleHealthEffect HealthEffect
        {
            get
            {
                switch (type)
                {
                    case SkillType.ShieldDamage:
                    case SkillType.ShieldHeal:
                        return BattleHealthEffect.Shield;
                    case SkillType.Heal:
                    case SkillType.PenetratingDamage:
                        return BattleHealthEffect.Health;
                    // Any other type, including Interrupt, goes through the shield first and
                    // spills the rest into health.
                    default:
                        return BattleHealthEffect.All;
                }
            }
        }
    }
}
