/*
 * Switches the combat page between a list of battle stages and the views of the two fighters.
 * Initialize stores the battle getter and the resource collection, fills the stage list and shows
 * it. StartNewBattle takes the current battle, hides the stages and sets up both player views.
 * UpdateViews, called repeatedly, refreshes the stage list between battles and both players while
 * the battle runs. Once the battle is complete it sends LastUpdate a single time. OnBattleComplete
 * returns to the stage list and opens one stage's details. The fields battleActive and
 * lastUpdateShown carry this state between calls.
 */
using UnityEngine;
using System;
using Game.Battle;

public class CombatViewController : MonoBehaviour {
  const string BATTLE_MUSIC = "BattleMusic";

  public BattleStagesView battleStagesView;
  public BattlePlayerView playerView;
  public BattlePlayerView opponentView;

  Func<Battle> getCurrentBattle;
  ResourceCollection resourceCollection;

  Battle currentBattle;
  bool battleActive;
  bool lastUpdateShown;

  public void Initialize(Func<Battle> getCurrentBattle,
                         Action<string> onStageSelect,
                         Func<string, PlayerStageProgressItem> getStageProgress,
                         ResourceCollection resourceCollection) {
    this.getCurrentBattle = getCurrentBattle;
    this.resourceCollection = resourceCollection;

    battleStagesView.Initialize(ReferenceDataManager.GetAllBattleStageData(),
                                onStageSelect,
                                getStageProgress,
                                resourceCollection);
    ShowStages();
  }

  public bool IsBattleActive {
    get { return battleActive; }
  }

  public void AddUnlockedBattleStage(BattleStageData stageData) {
    battleStagesView.AddUnlockedBattleStage(stageData);
  }

  public void StartNewBattle() {
    currentBattle = getCurrentBattle();
    battleActive = true;
    // Cleared so that each new battle gets its own final update.
    lastUpdateShown = false;

    battleStagesView.gameObject.SetActive(false);
    InitializePlayerView(playerView, currentBattle.GetPlayer());
    InitializePlayerView(opponentView, currentBattle.GetOpponent());

    AudioController.PlayMusic(BATTLE_MUSIC);
  }

  public void UpdateViews(ResourceCollection resourceCollection) {
    if (!battleActive) {
      battleStagesView.UpdateView(resourceCollection);
    }
    else if (!currentBattle.BattleComplete) {
      playerView.UpdateView(currentBattle.GetPlayer());
      opponentView.UpdateView(currentBattle.GetOpponent());
    }
    else if (!lastUpdateShown) {
      playerView.LastUpdate(currentBattle.GetPlayer());
      opponentView.LastUpdate(currentBattle.GetOpponent());
      lastUpdateShown = true;
    }
  }

  public void OnBattleComplete(string stageReference) {
    battleActive = false;
    ShowStages();
    // This uses the collection stored by Initialize, not the one last passed to UpdateViews.
    battleStagesView.UpdateView(resourceCollection);
    battleStagesView.ShowStageDetails(stageReference);
  }

  void InitializePlayerView(BattlePlayerView playerView, IBattlePlayer player) {
    // The cast throws InvalidCastException for any player that is not an AbstractBattlePlayer.
    playerView.Initialize(player, ((AbstractBattlePlayer)player).Name);
  }

  void ShowStages() {
    playerView.gameObject.SetActive(false);
    opponentView.gameObject.SetActive(false);
    battleStagesView.gameObject.SetActive(true);
  }
}
