/*
 * Holds one health change as an amount and the part it targets (shield, health or both), fixed at
 * construction with read-only accessors.
 */
namespace Game.Battle
{
    public class HealthEffectQueueItem
    {
        private float amount;
        private BattleHealthEffect healthEffect;

        public HealthEffectQueueItem(
            float amount,
            BattleHealthEffect healthEffect
        )
        {
            this.amount = amount;
            this.healthEffect = healthEffect;
        }

        public float Amount
        {
            get { return amount; }
        }

        public BattleHealthEffect HealthEffect
        {
            get { return healthEffect; }
        }
    }
}
