/*
 * Defines upgrade curves by start, growth rate and increment. GetCachedCurve copies the three
 * numbers into a new JobUpgradeCurveCached on each call, so later edits to this curve do not reach
 * copies already made. Each cached copy computes values lazily and stores every level up to the
 * highest one asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Value of an upgrade by level: startValue * growthRate^level + increment * level.
/// </summary>
[Serializable]
public class JobUpgradeCurve {
    public float startValue;
    public float growthRate = 1f;
    public float increment;

    public JobUpgradeCurveCached GetCachedCurve() {
        return new JobUpgradeCurveCached(startValue, growthRate, increment);
    }
}

public class JobUpgradeCurveCached {
    private readonly float startValue;
    private readonly float growthRate;
    private readonly float increment;
    private readonly List<float> values;

    public JobUpgradeCurveCached(float startValue, float growthRate, float increment) {
        this.startValue = startValue;
        this.growthRate = growthRate;
        this.increment = increment;
        values = new List<float>();
    }

    public float GetCurveValue(int level) {
        // Negative levels are treated as level 0.
        level = Mathf.Max(0, level);
        // Fills any missing levels in order. With start 10, rate 2 and increment 1, asking for
        // level 2 first stores 10, 21 and 42.
        while (values.Count <= level) {
            int next = values.Count;
            values.Add(startValue * Mathf.Pow(growthRate, next) + increment * next);
        }
        return values[level];
    }
}
