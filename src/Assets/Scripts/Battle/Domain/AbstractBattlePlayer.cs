using System;
using System.Collections.Generic;

namespace Game.Battle
{
    /// <summary>
    /// Base for both sides of a battle. AffectHealth only queues a change. Changes apply when a
    /// subclass calls ProcessHealthEffectQueue in its Update, so everything that lands between
    /// updates is applied together.
    /// </summary>
    public abstract class AbstractBattlePlayer : IBattlePlayer
    {
        protected BattleHealth health;
        protected List<HealthEffectQueueItem> healthEffectQueue;
        protected Func<IBattlePlayer> getTarget;

        public abstract string Name { get; }

        public abstract bool AI { get; }

        public abstract void Update(float deltaTime);

        protected abstract void Interrupt();

        public AbstractBattlePlayer(
            float maxHealth,
            float maxShield,
            float shieldRegenRate,
            float shieldRecoveryTime,
            Func<IBattlePlayer> getTarget
        )
        {
            health = new BattleHealth(
                maxHealth,
                maxShield,
                shieldRegenRate,
                shieldRecoveryTime
            );
            healthEffectQueue = new List<HealthEffectQueueItem>();
            this.getTarget = getTarget;
        }

        public BattleResourceStatus Health {
            get { return health.GetHealthStatus(); }
        }

        public BattleResourceStatus Shield {
            get { return health.GetShieldStatus(); }
        }

        public BattleHealthChange LastHealthChange {
            get { return health.HealthChange; }
        }

        public BattleHealthChange LastShieldChange {
            get { return health.ShieldChange; }
        }

        public bool Alive {
            get { return health.Any; }
        }

        /// <summary>
        /// A positive amount damages and a negative one heals. Nothing changes until the queue is
        /// processed.
        /// </summary>
        public void AffectHealth(float amount, BattleHealthEffect healthEffect)
        {
            healthEffectQueue.Add(new HealthEffectQueueItem(amount, healthEffect));
        }

        /// <summary>
        /// Bypasses the queue and deals current health as Health-only damage, so the shield is
        /// skipped and health reaches zero at once.
        /// </summary>
        public void Kill()
        {
            health.AffectHealth(health.GetHealthStatus().current, BattleHealthEffect.Health);
        }

        protected void Regenerate(float deltaTime)
        {
            health.RegenerateShield(deltaTime);
        }

        protected IBattlePlayer GetTarget()
        {
            return getTarget.Invoke();
        }

        protected void ProcessHealthEffectQueue(bool attackCanInterrupt)
        {
            // Amounts with the same effect are summed first. For example, All 5, All 3 and Health
            // -2 become one All hit of 8 and one Health change of -2.
            Dictionary<BattleHealthEffect, float> healthEffectMap = new Dictionary<BattleHealthEffect, float>();
            float totalDamage = 0;
            for (int i = 0; i < healthEffectQueue.Count; i++)
            {
                HealthEffectQueueItem item = healthEffectQueue[i];
                if (healthEffectMap.ContainsKey(item.HealthEffect))
                {
                    healthEffectMap[item.HealthEffect] += item.Amount;
                }
                else
                {
                    healthEffectMap.Add(item.HealthEffect, item.Amount);
                }
            }

            foreach (KeyValuePair<BattleHealthEffect, float> kvp in healthEffectMap)
            {
                health.AffectHealth(kvp.Value, kvp.Key);
                // Heals offset damage here. In the example above the total is 6, so a heal
                // prevents an interrupt only if it outweighs the damage.
                totalDamage += kvp.Value;
            }

            if (attackCanInterrupt && totalDamage > 0)
            {
                Interrupt();
            }

            // Emptied after applying, so each queued change is applied exactly once.
            healthEffectQueue.Clear();
        }
    }
}
