/*
 * A player stat has a base value and a value curve by level, and it is upgraded by paying a
 * resource along a cost curve.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerStatData {
	public string displayName;
	public float baseValue;
	public StatCurve valueCurve;

	[Header("Upgrade")]
	public ResourceType resource;
	public JobData resourceData;
	public StatCurve upgradeCostCurve;
}

/// <summary>
/// Value by level, growing exponentially: startValue * growthRate^level.
/// </summary>
[Serializable]
public class StatCurve {
	public float startValue;
	public float growthRate = 1f;

	public float GetCurveValue(int level) {
		// For example, start 10 and rate 1.5 give 22.5 at level 2, and level 0 gives the start
		// value. The default rate of 1 keeps the value flat.
		return startValue * Mathf.Pow(growthRate, level);
	}
}
