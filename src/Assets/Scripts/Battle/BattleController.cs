/*
 * Runs one battle at a time and decides who the player fights next. ChooseNextOpponent reads the
 * stage data and the player's completion count, which it gets through the progress delegate, and
 * queues either the stage boss or a random opponent. StartBattle uses that queue, choosing an
 * opponent on demand if the queue is empty, and builds a Battle whose completion callback comes
 * back through OnBattleComplete. That callback clears the queue before forwarding the result, so
 * each new battle draws its opponent from current progress.
 */
using System;

namespace Game.Battle
{
    public class BattleController
    {
        private Battle currentBattle;

        private Action<BattleResult, BattlePlayerAmmoPool> onBattleComplete;

        private Func<string, PlayerStageProgressItem> getStageProgress;

        /// <summary>
        /// Opponent picked for the next battle. GetNextOpponent exposes it so it can be shown
        /// before the fight, and it is set back to null when a battle completes.
        /// </summary>
        private QueuedBattleOpponent queuedOpponent;

        /// <summary>
        /// Opponent of the battle in progress. It is kept separately because queuedOpponent is
        /// cleared on completion, but ResetBattle still needs to replay the same fight.
        /// </summary>
        private QueuedBattleOpponent currentOpponent;

        public BattleController(Action<BattleResult, BattlePlayerAmmoPool> onBattleComplete, Func<string, PlayerStageProgressItem> getStageProgress)
        {
            this.onBattleComplete = onBattleComplete;
            this.getStageProgress = getStageProgress;
        }

        public void StartBattle(Player player, string stageReference, ResourceCollection resourceCollection)
        {
            if (queuedOpponent == null)
            {
                ChooseNextOpponent(stageReference);
            }

            currentOpponent = queuedOpponent;
            BattlePlayerAmmoPool battlePlayerAmmoPool = new BattlePlayerAmmoPool(player, resourceCollection, true);
            currentBattle = new Battle(player, queuedOpponent.Data, stageReference, OnBattleComplete, queuedOpponent.IsBoss, battlePlayerAmmoPool);
        }

        public void Update(float deltaTime)
        {
            // Once the battle reports completion it is no longer ticked, though GetCurrentBattle
            // can still read it.
            if (currentBattle != null && !currentBattle.BattleComplete)
            {
                currentBattle.Update(deltaTime);
            }
        }

        public QueuedBattleOpponent GetNextOpponent
        {
            get { return queuedOpponent; }
        }

        public Battle GetCurrentBattle()
        {
            return currentBattle;
        }

        /// <summary>
        /// Needs StartBattle to have run first. It replays against currentOpponent rather than any
        /// newly queued opponent.
        /// </summary>
        public void ResetBattle(Player player)
        {
            currentBattle.ResetBattle(player, currentOpponent.Data);
        }

        public void ForfeitBattle()
        {
            currentBattle.ForfeitBattle();
        }

        public void ForceWin()
        {
            currentBattle.ForceWin();
        }

        public void ChooseNextOpponent(string stageReference)
        {
            bool isBoss;
            BattleStageData stageData = ReferenceDataManager.GetBattleStageData(stageReference);
            BattleOpponentData opponent = ChooseStageOpponent(stageData, out isBoss);
            queuedOpponent = new QueuedBattleOpponent(opponent, isBoss);
        }

        private BattleOpponentData ChooseStageOpponent(BattleStageData stageData, out bool isBoss)
        {
            PlayerStageProgressItem currentProgress = GetStageProgress(stageData.displayName);
            // The boss appears once completions reach the threshold: with totalWinsToBoss 5 and 5
            // completions the boss is chosen. Progress is looked up by the stage's display name,
            // not by the reference used to load the stage.
            if (currentProgress.Completions >= stageData.totalWinsToBoss)
            {
                isBoss = true;
                return stageData.boss.opponent;
            }
            else
            {
                isBoss = false;
                return stageData.ChooseRandomOpponent();
            }
        }

        private void OnBattleComplete(BattleResult battleResult, BattlePlayerAmmoPool playerAmmoPool)
        {
            queuedOpponent = null;
            if (onBattleComplete != null)
            {
                onBattleComplete.Invoke(battleResult, playerAmmoPool);
            }
        }

        private PlayerStageProgressItem GetStageProgress(string stageName)
        {
            if (getStageProgress != null)
            {
                return getStageProgress.Invoke(stageName);
            }

            return null;
        }
    }

    public class QueuedBattleOpponent
    {
        private bool isBoss;
        private BattleOpponentData opponentData;

        public QueuedBattleOpponent(BattleOpponentData opponentData, bool isBoss)
        {
            this.isBoss = isBoss;
            this.opponentData = opponentData;
        }

        public bool IsBoss
        {
            get { return isBoss; }
        }

        public BattleOpponentData Data
        {
            get { return opponentData; }
        }
    }
}
