/*
 * Models the human-controlled combatant, whose skills fire on request rather than on a schedule.
 * UseSkill checks that the skill is ready, cancels any skill still casting, starts the chosen one
 * and counts the use. Each Update regenerates the shield and ticks every equipped skill so casts
 * and cooldowns progress. When a skill's effects land, self-targeted ones go to the player and the
 * rest go to the opponent; interrupt effects also flag the opponent's current action.
 */
using System;

namespace Game.Battle
{
    public class BattlePlayer : AbstractBattlePlayer
    {
        private const string PLAYER_NAME = "Player";

        private BattleSkill[] skills;
        /// <summary>
        /// The single skill still casting, if any. Instant skills are never stored here, and it is
        /// cleared when effects land or the cast is interrupted.
        /// </summary>
        private BattleSkill castingSkill;
        /// <summary>
        /// Per-slot use counters, indexed the same way as skills and exposed through SkillUsages.
        /// The array has six entries.
        /// </summary>
        private int[] skillUsages;

        public BattlePlayer(
            float maxHealth,
            float maxShield,
            float shieldRegenRate,
            float shieldRecoveryTime,
            BattleSkill[] skills,
            Func<IBattlePlayer> getTarget
        ) : base(
            maxHealth,
            maxShield,
            shieldRegenRate,
            shieldRecoveryTime,
            getTarget
        )
        {
            this.skills = skills;
            this.getTarget = getTarget;
            skillUsages = new int[6];
        }

        public override void Update(float deltaTime)
        {
            Regenerate(deltaTime);

            for (int i = 0; i < skills.Length; i++)
            {
                BattleSkill skill = skills[i];
                if (skill != null)
                {
                    skill.Update(deltaTime);
                }
            }

            ProcessHealthEffectQueue(true);
        }

        public BattleResourceStatus Health
        {
            get { return health.GetHealthStatus(); }
        }

        public BattleResourceStatus Shield
        {
            get { return health.GetShieldStatus(); }
        }

        public override string Name
        {
            get { return PLAYER_NAME; }
        }

        public BattleSkill GetSkill(int index)
        {
            return skills[index];
        }

        public int SkillsTotal
        {
            get { return skills.Length; }
        }

        public int[] SkillUsages
        {
            get
            {
                return skillUsages;
            }
        }

        public override bool AI
        {
            get { return false; }
        }

        public bool UseSkill(int skillIndex)
        {
            BattleSkill skill = skills[skillIndex];
            // A null slot, or a skill whose ReadyToUse is false, returns false before anything
            // changes.
            if (!IsSkillReady(skill))
            {
                return false;
            }

            // Only one cast runs at a time. Starting a skill cancels the previous cast, which then
            // never delivers its effects.
            InterruptCastingSkill();
            UseSkill(skill);
            // Registered after Use because an instant skill has already fired inside Use and must
            // not be left marked as casting.
            RegisterCastingSkill(skill);
            RecordSkillUsage(skillIndex);

            return true;
        }

        protected bool IsSkillReady(BattleSkill skill)
        {
            return skill != null && skill.ReadyToUse;
        }

        protected void UseSkill(BattleSkill skill)
        {
            skill.Use(OnSkillReady);
        }

        private void Regenerate(float deltaTime)
        {
            health.RegenerateShield(deltaTime);
        }

        protected override void Interrupt()
        {
            InterruptCastingSkill();
        }

        private void InterruptCastingSkill()
        {
            if (castingSkill != null)
            {
                castingSkill.Interrupt();
                castingSkill = null;
            }
        }

        private void RecordSkillUsage(int skillIndex)
        {
            skillUsages[skillIndex]++;
        }

        private void RegisterCastingSkill(BattleSkill skill)
        {
            castingSkill = !skill.CastingTime.disabled ? skill : null;
        }

        private void OnSkillReady(BattleSkillEffect[] skillEffects)
        {
            // Cleared first so that a skill which finished casting is not interrupted by the next
            // UseSkill.
            castingSkill = null;
            for (int i = 0; i < skillEffects.Length; i++)
            {
                BattleSkillEffect effect = skillEffects[i];
                Action<float, BattleHealthEffect> affectFunc;
                if (effect.SelfTargeting)
                {
                    affectFunc = AffectHealth;
                }
                else
                {
                    BattleOpponent opponent = GetTarget() as BattleOpponent;
                    affectFunc = opponent.AffectHealth;
                    // Only sets a flag. The opponent cancels its waiting action during its own
                    // next Update.
                    if (effect.IsInterrupt)
                    {
                        opponent.InterruptAction();
                    }
                }

                affectFunc.Invoke(effect.Amount, effect.HealthEffect);
            }
        }
    }
}
