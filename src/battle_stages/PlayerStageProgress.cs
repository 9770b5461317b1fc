using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Battle {
	/// <summary>
	/// This class is a data class to represent the overall progress of the player into the game data.
	/// Examples include how many times they have completed a given stage, their most recent battle result for that stage etc.
	/// This data is inteded to facilitate UI and game mechanics related to advancing through stages.
	/// </summary>
	public class PlayerStageProgress {

		private Dictionary<string, PlayerStageProgressItem> stageProgress; // stage id -> progress

		/// <summary>
		/// Every stage in allStageData gets a default entry first; save data then only updates
		/// stages that still exist, so newly added stages start at defaults and removed ones are
		/// dropped.
		/// </summary>
		public PlayerStageProgress(List<BattleStageData> allStageData, PlayerStageProgressSaveData saveData) {
			stageProgress = new Dictionary<string, PlayerStageProgressItem>();

			// Populate default values for all stages
			for (int i = 0; i < allStageData.Count; i++) {
				BattleStageData currentStage = allStageData[i];
				// Keyed by display name; two stages with the same name make Dictionary.Add throw.
				stageProgress.Add(currentStage.displayName, new PlayerStageProgressItem(currentStage.displayName, 0, currentStage.startUnlocked));
			}

			LoadSaveData(saveData);
		}

		////////////////////////////////
		// PUBLIC METHODS
		////////////////////////////////

		/// <summary>
		/// Adds a completion to the given stage if it exists.
		/// </summary>
		public void AddStageCompletion(string stageName) {
			if (IsValidStage(stageName)) {
				stageProgress[stageName].AddCompletion();
			}
		}

		public void OnBossEncounter(string stageName) {
			if (IsValidStage(stageName)) {
				stageProgress[stageName].OnBossEncounter();
			}
		}

		public void OnBossDefeat(string stageName) {
			if (IsValidStage(stageName)) {
				stageProgress[stageName].OnBossDefeat();
			}
		}

		/// <summary>
		/// Sets the given stage as unlocked if it exists
		/// </summary>
		public void UnlockStage(string stageName) {
			if (IsValidStage(stageName)) {
				stageProgress[stageName].Unlock();
			}
		}

		/// <summary>
		/// Returns lock state of the given stage if it exists, otherwise false
		/// </summary>
		public bool IsStageUnlocked(string stageName) {
			if (IsValidStage(stageName)) {
				return stageProgress[stageName].IsUnlocked;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Returns true if the given stage has a battle result, otherwise returns false
		/// </summary>
		public bool StageHasLastBattleResult(string stageName) {
			if (!IsValidStage(stageName)) {
				return false;
			}
			return stageProgress[stageName].HasLastBattleResult;
		}

		/// <summary>
		/// Sets the given battle result for the given stage
		/// </summary>
		/// <param name="stageName"></param>
		/// <param name="battleResult"></param>
		public void SetLastBattleResultForStage(string stageName, BattleResult battleResult) {
			if (!IsValidStage(stageName)) {
				return;
			}

			stageProgress[stageName].SetLastBattleResult(battleResult);
		}

		public PlayerStageProgressItem GetStageProgress(string stageName) {
			if (IsValidStage(stageName)) {
				return stageProgress[stageName];
			} else {
				return null;
			}
		}

		////////////////////////////////
		// SAVE DATA MANAGEMENT
		////////////////////////////////
		public PlayerStageProgressSaveData CreateSaveData() {
			return new PlayerStageProgressSaveData(stageProgress);
		}

		/// <summary>
		/// Unlocked state is not restored from save; each stage keeps its startUnlocked value.
		/// </summary>
		private void LoadSaveData(PlayerStageProgressSaveData saveData) {
			if (saveData != null) {
				for (int i = 0; i < saveData.StageProgress.Count; i++) {
					PlayerStageProgressItem stageBattleResultSaveItem = saveData.StageProgress[i];
					if (stageProgress.ContainsKey(stageBattleResultSaveItem.StageName)) {
						PlayerStageProgressItem item = stageProgress[stageBattleResultSaveItem.StageName];
						// Order matters: SetLastBattleResult adds the opponent to the current seen
						// list, then SetEncounterState replaces that list with the saved one.
						item.SetLastBattleResult(stageBattleResultSaveItem.LastBattleResult);
						item.SetCompletions(stageBattleResultSaveItem.Completions);
						item.SetEncounterState(stageBattleResultSaveItem.SeenOpponents, stageBattleResultSaveItem.CurrentBossEncounterState);
					}
				}
			}
		}

		private bool IsValidStage(string stageName) {
			return stageProgress.ContainsKey(stageName);
		}
	}

	/// <summary>
	/// Class that serves as a data container for the player progress into a single battle. This object
	/// contains infomration such as the name of the battle, its unlock state, and the last BattleResult
	/// achieved in that battle.
	/// </summary>
	[Serializable]
	public class PlayerStageProgressItem {
		/// <summary>
		/// OnBossEncounter only moves Unseen to Seen, so it never sets Defeated back to Seen.
		/// </summary>
		public enum BossEncounterState {
			Unseen,
			Seen,
			Defeated
		}

		private List<string> seenOpponents;
		private string stageName;
		private int stageCompletions;
		private bool unlocked;
		private BossEncounterState bossEncounterState;
		private BattleResult lastBattleResult;
		/// <summary>
		/// A new GUID is assigned on every flagged change, so comparing ids tells whether the item
		/// changed; it is not a stable identifier.
		/// </summary>
		private string id;

		public PlayerStageProgressItem(string stageName, int stageCompletions, bool startUnlocked) {
			this.seenOpponents = new List<string>();
			this.stageName = stageName;
			this.stageCompletions = stageCompletions;
			this.unlocked = startUnlocked;
			FlagAsChanged();
		}

		/////////////
		// GETTERS //
		/////////////
		public string Id { get { return id; } }
		public string StageName { get { return stageName; } }
		/// <summary>
		/// Null means no battle result has been recorded for this stage.
		/// </summary>
		public bool HasLastBattleResult { get { return lastBattleResult != null; } }
		public BattleResult LastBattleResult {
			get {
				return lastBattleResult;
			}
		}

		public BossEncounterState CurrentBossEncounterState { get { return bossEncounterState; } }
		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<string> SeenOpponents { get { return seenOpponents; } }
		public int Completions { get { return stageCompletions; } }
		public bool IsBossKnown { get { return bossEncounterState != BossEncounterState.Unseen; } }

		////////////////////
		// PUBLIC METHODS //
		////////////////////
		public bool HasSeenOpponent(string opponentName) {
			return seenOpponents.Contains(opponentName);
		}

		public bool IsUnlocked { get { return unlocked; } }

		public void Unlock() {
			unlocked = true;
			FlagAsChanged();
		}

		public void AddCompletion() {
			stageCompletions++;
			FlagAsChanged();
		}

		public void OnBossEncounter() {
			if (bossEncounterState == BossEncounterState.Unseen) {
				bossEncounterState = BossEncounterState.Seen;
			}
		}

		public void OnBossDefeat() {
			// Defeating the boss resets the completion count to 0.
			stageCompletions = 0;
			bossEncounterState = BossEncounterState.Defeated;
			FlagAsChanged();
		}

		public void SetCompletions(int completions) {
			this.stageCompletions = completions;
		}

		public void SetEncounterState(List<string> seenOpponents, BossEncounterState currentBossEncounterState) {
			// The given list is stored by reference, not copied.
			this.seenOpponents = seenOpponents;
			this.bossEncounterState = currentBossEncounterState;
		}

		public void SetLastBattleResult(BattleResult battleResult) {
			this.lastBattleResult = battleResult;

			// Special case where we need update seen opponents
			if (battleResult != null) {
				AddSeenOpponent(battleResult.OpponentName);
			}

			FlagAsChanged();
		}

		////////////////////
		// PRIVATE METHODS //
		////////////////////
		private void AddSeenOpponent(string opponentName) {
			// Keeps each opponent name in the list only once.
			if (!seenOpponents.Contains(opponentName)) {
				seenOpponents.Add(opponentName);
			}
		}

		private void FlagAsChanged() {
			id = Guid.NewGuid().ToString();
		}
	}

	/// <summary>
	/// Serializable class to track list of PlayerStageProgressItems
	/// </summary>
	[Serializable]
	public class PlayerStageProgressSaveData {
		private readonly List<PlayerStageProgressItem> stageProgress;

		public PlayerStageProgressSaveData(Dictionary<string, PlayerStageProgressItem> stageProgressDict) {
			stageProgress = new List<PlayerStageProgressItem>(stageProgressDict.Values);
		}

		public List<PlayerStageProgressItem> StageProgress { get { return stageProgress; } }
	}
}
