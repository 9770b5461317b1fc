/*
 * Tracks one combatant's health and its regenerating shield, and applies signed amounts to them.
 * AffectHealth sends an amount to the shield, to health, or to the shield with overflow into
 * health, and records whether each one last went up or down. Whenever an amount exceeds the
 * shield, shield regeneration pauses for a fixed downtime that RegenerateShield counts down before
 * refilling resumes.
 */
using UnityEngine;

namespace Game.Battle
{
    public class BattleHealth
    {
        private BattleResource health;
        private BattleRegenResource shield;
        private float totalShieldDowntime;

        /// <summary>
        /// Seconds left before the shield may regenerate. It can go below zero while counting down,
        /// which still reads as enabled.
        /// </summary>
        private float shieldDowntime;

        /// <summary>
        /// Direction of the last change. shieldChange is reset to None on each regenerating tick,
        /// while healthChange keeps its value until the next health hit.
        /// </summary>
        private BattleHealthChange healthChange;
        private BattleHealthChange shieldChange;

        public BattleHealth(
            float maxHealth,
            float maxShield,
            float shieldRegenRate,
            float totalShieldDowntime
        )
        {
            health = new BattleResource(
                maxHealth
            );
            shield = new BattleRegenResource(
                maxShield,
                shieldRegenRate
            );
            this.totalShieldDowntime = totalShieldDowntime;
        }

        public bool Any
        {
            get
            {
                return health.Any;
            }
        }

        public BattleHealthChange ShieldChange
        {
            get { return shieldChange; }
        }

        public BattleHealthChange HealthChange
        {
            get { return healthChange; }
        }

        public bool ShieldDisabled
        {
            get { return shieldDowntime > 0; }
        }

        public BattleResourceStatus GetHealthStatus()
        {
            return health.Status;
        }

        public BattleResourceStatus GetShieldStatus()
        {
            return shield.Status;
        }

        public void AffectHealth(float damageAmount, BattleHealthEffect healthEffect)
        {
            float damageForHealth = 0;
            switch (healthEffect)
            {
                case BattleHealthEffect.Health:
                    ProcessHealthDamage(damageAmount);
                    break;
                case BattleHealthEffect.Shield:
                    damageForHealth = ProcessShieldDamage(damageAmount);
                    break;
                case BattleHealthEffect.All:
                    // With a shield of 5 and damage of 8, rawShield is -3, so the shield drops to
                    // 0 and 3 reaches health. A negative amount heals the shield and passes 0 on
                    // to health.
                    damageForHealth = ProcessShieldDamage(damageAmount);
                    ProcessHealthDamage(damageForHealth);
                    break;
            }

            // Also reached for shield-only effects. There the overflow is not applied to health,
            // but it still restarts the full downtime rather than adding to it.
            if (damageForHealth > 0)
            {
                StartShieldDowntime();
            }
        }

        public void RegenerateShield(float deltaTime)
        {
            if (ShieldDisabled)
            {
                shieldDowntime -= deltaTime;
            }
            else
            {
                shield.Regenerate(deltaTime);
                shieldChange = BattleHealthChange.None;
            }
        }

        private float ProcessShieldDamage(float damageAmount)
        {
            float rawShield = shield.Current - damageAmount;
            float safeShield = Mathf.Max(0, rawShield);
            // The direction is judged before the setter clamps to the maximum, so a heal on a full
            // shield still reports Healed.
            shieldChange = GetBattleHealthChange(safeShield, shield.Current);
            shield.Current = safeShield;
            return rawShield < 0 ? Mathf.Abs(rawShield) : 0;
        }

        private void ProcessHealthDamage(float damageAmount)
        {
            float rawHealth = health.Current - damageAmount;
            float safeHealth = Mathf.Max(0, rawHealth);
            healthChange = GetBattleHealthChange(safeHealth, health.Current);
            health.Current = safeHealth;
        }

        private void StartShieldDowntime()
        {
            shieldDowntime = totalShieldDowntime;
        }

        private BattleHealthChange GetBattleHealthChange(float nextValue, float currentValue)
        {
            if (nextValue > currentValue)
            {
                return BattleHealthChange.Healed;
            }
            else if (nextValue < currentValue)
            {
                return BattleHealthChange.Damaged;
            }
            else
            {
                return BattleHealthChange.None;
            }
        }
    }
}
