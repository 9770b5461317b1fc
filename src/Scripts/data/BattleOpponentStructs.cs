/*
 * Serializable records used by BattleOpponentData. A drop pairs a resource type with its JobData
 * asset and a quantity. A sequence holds a weight and its actions, each with an execution time and
 * an optional skill.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleOpponentDropData
{
	public ResourceType resource;
	public JobData resourceData;
	public float quantity;
}

[Serializable]
public class BattleOpponentActionSequenceData
{
	/// <summary>
	/// In the ratings, the weight multiplies both the action time and the skill amount.
	/// </summary>
	public int weight;
	public BattleOpponentActionData[] actions;
}

[Serializable]
public class BattleOpponentActionData
{
	public string actionName;
	public float timeToExecute;
	public SkillData skill;
}
