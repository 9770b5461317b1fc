/*
 * Implements a player skill as a small state machine. It is Idle until used, Casting while its
 * casting timer fills, Ready for one tick, then Cooling until the cooldown timer fills and it
 * returns to Idle. Firing spends one ammo, hands the effect list to the callback given to Use, and
 * starts the cooldown. Ammo, cooldown and casting each use a BattleResource, and a zero maximum
 * means unlimited ammo or an instant step. Starting and spent ammo can be expressed as an
 * ItemWithQuantity of the skill's ammo resource.
 */
using System;

namespace Game.Battle
{
    public class BattleSkill
    {
        private enum Status
        {
            Casting,
            Cooling,
            Ready,
            Idle
        }

        private Status status;
        private string skillName;
        private BattleResource ammo;
        private BattleResource cooldown;
        private BattleResource castingTime;
        private bool interrupted;
        private BattleSkillEffect[] skillEffects;

        /// <summary>
        /// Callback supplied by the latest Use. It is cleared after it fires, so effects are
        /// delivered once per use.
        /// </summary>
        protected Action<BattleSkillEffect[]> onSkillReady;

        private readonly ResourceType ammoResource;
        private readonly float ammoCostPerUse;
        private readonly float startingAmmo;

        public BattleSkill(
            SkillData skillData,
            float totalAmmo
        )
        {
            ammo = new BattleResource(skillData.ammo);
            cooldown = new BattleResource(skillData.cooldownTime, startAtMax: false);
            castingTime = new BattleResource(skillData.castingTime, startAtMax: false);
            skillName = skillData.displayName;

            ammoResource = skillData.ammoResource;
            ammoCostPerUse = skillData.ammoCostPerUse;
            startingAmmo = totalAmmo;

            skillEffects = new BattleSkillEffect[skillData.skillEffects.Count];
            for (int i = 0; i < skillEffects.Length; i++)
            {
                skillEffects[i] = new BattleSkillEffect(skillData.skillEffects[i]);
            }

            status = Status.Idle;

            // Sets the starting ammo last, replacing the full amount the constructor gave with
            // totalAmmo. That value is also the baseline for the spent-ammo calculation.
            ammo.SetStartingValue(startingAmmo);
        }

        public virtual string SkillName
        {
            get { return skillName; }
        }

        public BattleResourceStatus Cooldown
        {
            get { return cooldown.Status; }
        }

        public BattleResourceStatus CastingTime
        {
            get { return castingTime.Status; }
        }

        public bool Interrupted
        {
            get { return interrupted; }
        }

        public BattleResourceStatus Ammo
        {
            get { return ammo.Status; }
        }

        public bool HasAmmo
        {
            // An ammo maximum of zero or less means unlimited uses.
            get { return ammo.Disabled || ammo.Current > 0; }
        }

        public bool HasAmmoResource
        {
            get { return !ammo.Disabled && ammoResource != ResourceType.None; }
        }

        public ItemWithQuantity GetSpentAmmoResource()
        {
            // Spent count times cost per use: a start of 10, a current value of 7 and a cost of 2
            // give 6.
            float spentAmmo = startingAmmo - Ammo.current;
            return new ItemWithQuantity(ammoResource, spentAmmo * ammoCostPerUse);
        }

        public ItemWithQuantity GetStartingAmmoResource()
        {
            return new ItemWithQuantity(ammoResource, startingAmmo * ammoCostPerUse);
        }

        /// <summary>
        /// Returns to Idle from any state and empties the casting and cooldown timers. The pending
        /// callback is not invoked, and the next Use replaces it.
        /// </summary>
        public virtual void Interrupt()
        {
            interrupted = true;
            castingTime.Empty();
            EnterIdleState();
        }

        public virtual bool ReadyToUse
        {
            get { return status == Status.Idle && HasAmmo; }
        }

        public virtual void Use(Action<BattleSkillEffect[]> onSkillReady)
        {
            interrupted = false;
            this.onSkillReady = onSkillReady;
            // A zero casting time fires immediately inside Use, so the caller's callback may run
            // before Use returns.
            if (castingTime.Disabled)
            {
                ActivateSkill();
            }
            else
            {
                EnterCastingState();
            }
        }

        public virtual void Update(float deltaTime)
        {
            switch (status)
            {
                case Status.Casting:
                    castingTime.Current += deltaTime;
                    if (castingTime.AtMax)
                    {
                        EnterReadyState();
                    }
                    break;
                case Status.Cooling:
                    cooldown.Current += deltaTime;
                    // A zero cooldown is already at its maximum, so the skill returns to Idle on
                    // the first cooling tick.
                    if (cooldown.AtMax)
                    {
                        EnterIdleState();
                    }
                    break;
                // Activation waits for the tick after the cast completes, so effects land one
                // Update after the casting timer fills.
                case Status.Ready:
                    ActivateSkill();
                    break;
                default:
                    break;
            }
        }

        protected void OnSkillReady()
        {
            if (onSkillReady != null)
            {
                onSkillReady.Invoke(skillEffects);
                this.onSkillReady = null;
            }
        }

        protected virtual void ActivateSkill()
        {
            SpendAmmo();
            OnSkillReady();
            EnterCoolingState();
        }

        private void SpendAmmo()
        {
            if (!ammo.Disabled)
            {
                ammo.Current--;
            }
        }

        private void EnterReadyState()
        {
            castingTime.Empty();
            SetStatus(Status.Ready);
        }

        private void EnterIdleState()
        {
            cooldown.Empty();
            SetStatus(Status.Idle);
        }

        private void EnterCoolingState()
        {
            SetStatus(Status.Cooling);
        }

        private void EnterCastingState()
        {
            SetStatus(Status.Casting);
        }

        private void SetStatus(Status nextStatus)
        {
            status = nextStatus;
        }
    }
}
