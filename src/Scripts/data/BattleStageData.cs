/*
 * Asset for one battle stage, holding its text, unlock flag, entry cost, opponent pool with boss
 * and win count, and an optional custom text color.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Battle/BattleStageData")]
public class BattleStageData : ScriptableObject {
	public static readonly Color DEFAULT_TEXT_COLOR = Color.black;

	[Header("Stage")]
	public string displayName;
	public string stageDescription;
	public bool startUnlocked;

	[Header("Cost")]
	public float cost;
	public ResourceType costResource;

	[Header("Opponents")]
	public BattleStageOpponentData[] opponents;
	public BattleStageOpponentData boss;
	public int totalWinsToBoss;

	[Header("Text Color")]
	public bool useCustomTextColor;
	public Color stageTextColor;

	public BattleOpponentData ChooseRandomOpponent() {
		// The int overload of Random.Range excludes its upper bound, so each opponent is equally
		// likely; an empty array throws.
		return opponents[UnityEngine.Random.Range(0, opponents.Length)].opponent;
	}
}

[Serializable]
public class BattleStageOpponentData {
	public BattleOpponentData opponent;
}
