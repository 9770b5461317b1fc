using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;
using Game.Battle;

/// <summary>
/// Populates player last battle results.
/// </summary>
public class BattleStageDetailsBattleResult : MonoBehaviour
{
    /// <summary>
    /// For player battle ammo consumed label.
    /// </summary>
    private const string AMMO_LIST_HEADER = "AMMO SPENT";
    /// <summary>
    /// For player drops gained label.
    /// </summary>
    private const string DROPS_LIST_HEADER = "DROPS";
    /// <summary>
    /// The x offset to set for the resource list container.
    /// </summary>
    private const float LIST_X_OFFSET = 250f;

    /// <summary>
    /// The victory text color.
    /// </summary>
    private static Color VICTORY_TEXT_COLOR = new Color(0.44f, 1f, 0.43f);
    /// <summary>
    /// The failure text color.
    /// </summary>
    private static Color FAILURE_TEXT_COLOR = new Color(1f, 0.42f, 0.42f);

    /// <summary>
    /// The player battle results list prefab.
    /// </summary>
    public GameObject resultsListPrefab;
    /// <summary>
    /// The no recent battles text.
    /// </summary>
    public Text noRecentBattlesText;
    /// <summary>
    /// The battle outcome text.
    /// </summary>
    public Text battleOutcomeText;
    /// <summary>
    /// The opponent text.
    /// </summary>
    public Text opponentText;
    /// <summary>
    /// The resource lists container.
    /// </summary>
    public GameObject resultsListsContainer;

    /// <summary>
    /// Drops gained in the last battle.
    /// </summary>
    private BattleStageDetailsBattleResultList dropsList;
    /// <summary>
    /// Ammo spent in the last battle.
    /// </summary>
    private BattleStageDetailsBattleResultList ammoList;

    /// <summary>
    /// Initialize the component view with player stage progress item.
    /// </summary>
    /// <param name="stageProgress">The player stage progress item.</param>
    public void Initialize(PlayerStageProgressItem stageProgress)
    {
        // The lists are created only here. Initialize must therefore run once before UpdateView or
        // SetColor, and calling it again adds a second pair of lists.
        InstantiateResultLists();
        DisplayResults(stageProgress);
    }

    /// <summary>
    /// Updates the view.
    /// </summary>
    /// <param name="stageProgress">Stage progress.</param>
    public void UpdateView(PlayerStageProgressItem stageProgress)
    {
        // Reuses the lists made in Initialize and only refills them.
        DisplayResults(stageProgress);
    }

    /// <summary>
    /// Sets the color of the component view.
    /// </summary>
    /// <param name="textColor">The generic text color.</param>
    /// <param name="altTextColor">Alternative text color.</param>
    public void SetColor(Color textColor, Color altTextColor)
    {
		// Requires Initialize first, because both lists are null until then.
		dropsList.SetColor(textColor, altTextColor);
		ammoList.SetColor(textColor, altTextColor);
    }

    /// <summary>
    /// Displays the results of the battle.
    /// </summary>
    /// <param name="stageProgress">The player stage progress item.</param>
    private void DisplayResults(PlayerStageProgressItem stageProgress)
    {
        // Check if player has a last battle result in this stage.
        if (stageProgress.HasLastBattleResult)
        {
            GenerateResults(stageProgress);
        }
        else
        {
            // Without a result, the lists keep their previous contents and are only hidden.
            SetDisplayState(false);
        }
    }
        
    /// <summary>
    /// Generates the results of the battle.
    /// </summary>
    /// <param name="stageProgress">The player stage progress item.</param>
    private void GenerateResults(PlayerStageProgressItem stageProgress)
    {
        // Everything is filled before the result block is made visible.
        SetOpponentText(stageProgress.LastBattleResult.OpponentName);
        SetOutcomeText(stageProgress.LastBattleResult.PlayerWon);
        // Ammo spent is paired with the ammo pool so that each line can read as spent/max.
        InitializeResultsLists(stageProgress.LastBattleResult.Drops, stageProgress.LastBattleResult.ConsumedAmmo, stageProgress.LastBattleResult.AmmoPool);
        SetDisplayState(true);
    }

    /// <summary>
    /// Sets the opponent text.
    /// </summary>
    /// <param name="opponentName">Opponent name.</param>
    private void SetOpponentText(string opponentName)
    {
        opponentText.text = "OPPONENT: " + opponentName;
    }

    /// <summary>
    /// Sets the outcome text.
    /// </summary>
    /// <param name="playerWon">If set to <c>true</c> player won.</param>
    private void SetOutcomeText(bool playerWon)
    {
        // If yes then set label to VICTORY, if no then FAILURE.
        if (playerWon)
        {
            battleOutcomeText.text = "VICTORY!";
            battleOutcomeText.color = VICTORY_TEXT_COLOR;
        }
        else
        {
            battleOutcomeText.text = "FAILURE!";
            battleOutcomeText.color = FAILURE_TEXT_COLOR;
        }
    }

    /// <summary>
    /// Sets the display state based on whether or not battle results need to be displayed.
    /// </summary>
    /// <param name="showResults">If set to <c>true</c> show results; else, show no battle yet message.</param>
    private void SetDisplayState(bool showResults)
    {
        // The no-battles message and the result block are shown exclusively; exactly one of them
        // is active.
        noRecentBattlesText.gameObject.SetActive(!showResults);
        battleOutcomeText.gameObject.SetActive(showResults);
        opponentText.gameObject.SetActive(showResults);
        resultsListsContainer.gameObject.SetActive(showResults);
    }

    /// <summary>
    /// Instantiates the result lists.
    /// </summary>
    private void InstantiateResultLists()
    {
        // Drops keep the prefab's x position. Ammo is moved 250 px right so the two lists sit side
        // by side.
        dropsList = InstantiateList(DROPS_LIST_HEADER);
        ammoList = InstantiateList(AMMO_LIST_HEADER);

        RectTransform ammoRectTransform = ammoList.gameObject.GetRectTransform();
        ammoRectTransform.SetAnchoredPositionX(LIST_X_OFFSET);
    }

    /// <summary>
	/// Initializes the result lists.
	/// </summary>
	/// <param name="drops">Drops.</param>
	/// <param name="ammo">Ammo.</param>
	private void InitializeResultsLists(List<ItemWithQuantity> drops, List<ItemWithQuantity> ammo, List<ItemWithQuantity> ammoPool)
    {
        dropsList.Initialize(DROPS_LIST_HEADER, drops);
        ammoList.Initialize(AMMO_LIST_HEADER, ammo, ammoPool);
    }

    /// <summary>
    /// Instantiates the list.
    /// </summary>
    /// <returns>The list.</returns>
    /// <param name="objName">Object name.</param>
    private BattleStageDetailsBattleResultList InstantiateList(string objName)
    {
        // The header text doubles as the object name, which tells the two lists apart in the
        // hierarchy.
        GameObject resultsListObj = Instantiate(resultsListPrefab);
        BattleStageDetailsBattleResultList resultsList = resultsListObj.GetComponent<BattleStageDetailsBattleResultList>();
        resultsListObj.name = objName;
        // Passing false keeps the prefab's local position, size and anchors instead of preserving
        // its world position under the new parent.
        resultsListObj.transform.SetParent(resultsListsContainer.transform, false);

        return resultsList;
    }
}
