/*
 * Boost settings for a job, including a window whose width and placement come from fixed or random
 * rules. GenerateNextBoost picks the window's start, and CurrentBoost reports it.
 */
using System;
using UnityEngine;

[Serializable]
public class JobBoostData {
    public JobBoostType type;
    public JobRewardType rewardType;
    public float boostEffect;
    [Range(0f, 1f)]
    public float boostPosition;
    [Range(0f, 1f)]
    public float boostWidth;

    private float currentPosition;

    public float[] CurrentBoost() {
        // Returns a new array holding the start and the width. The start is 0 until
        // GenerateNextBoost runs.
        return new float[] { currentPosition, boostWidth };
    }

    public void GenerateNextBoost() {
        if (type == JobBoostType.Random) {
            // Keeps the window inside 0 to 1, so a width of 0.2 gives a start between 0 and 0.8,
            // and a width of 1 or more gives 0. The None and Fixed types both use boostPosition.
            currentPosition = UnityEngine.Random.Range(0f, Mathf.Max(0f, 1f - boostWidth));
        } else {
            currentPosition = boostPosition;
        }
    }
}
