/*
 * Contract for one side of a battle: whether the AI controls it, its health and shield status with
 * their latest changes, and a way to change health.
 */
namespace Game.Battle
{
    public interface IBattlePlayer
    {
        bool AI { get; }

        BattleResourceStatus Health { get; }

        BattleResourceStatus Shield { get; }

        BattleHealthChange LastHealthChange { get; }

        BattleHealthChange LastShieldChange { get; }

        void AffectHealth(float amount, BattleHealthEffect healthEffect);
    }
}
