/*
 * Declares an empty stage type holding only a private name.
 */
namespace Game.Battle
{
    public class BattleStage
    {
        private string stageName;

        public BattleStage()
        {

        }
    }
}
