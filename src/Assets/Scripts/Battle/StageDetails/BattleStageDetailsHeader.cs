using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles stage results header layout information.
/// </summary>
public class BattleStageDetailsHeader : MonoBehaviour
{
    /// <summary>
    /// Label to hold energy cost information.
    /// </summary>
    public Text costText;
    /// <summary>
    /// Label to hold current stage's name.
    /// </summary>
    public Text stageNameText;

    /// <summary>
    /// Initialize the specified cost and stageName.
    /// </summary>
    /// <param name="cost">Cost.</param>
    /// <param name="stageName">Stage name.</param>
    public void Initialize(string cost, string stageName)
    {
        costText.text = cost;
        // Only the stage name is upper-cased; the cost string is shown exactly as passed.
        stageNameText.text = stageName.ToUpper();
    }
}
