using System.Text;

using UnityEngine;
using UnityEngine.UI;

using Game.Battle;

/// <summary>
/// Populates a list of possible opponents to face based on selected battle stage.
/// </summary>
public class BattleStageDetailsOpponents : MonoBehaviour
{
    /// <summary>
    /// Opponent hasn't been fighting before.
    /// </summary>
    private const string MYSTERY_TEXT = "???";

    /// <summary>
    /// The opponents list.
    /// </summary>
    public Text opponentsList;

    /// <summary>
    /// Initialize the boss stage opponent details with data and player's progress feedback.
    /// </summary>
    /// <param name="opponentData">Opponent data.</param>
    /// <param name="stageProgress">Stage progress.</param>
    public void Initialize(BattleOpponentData opponentData, PlayerStageProgressItem stageProgress)
    {
        // The boss overload shows a single name and applies the same hidden-until-seen rule.
        opponentsList.text = GetTextForOpponent(opponentData.displayName, stageProgress);
    }

	/// <summary>
	/// Initialize the battle stage opponents with opponent data and player's stage progress.
	/// </summary>
	/// <param name="opponentData">Opponent data.</param>
	/// <param name="stageProgress">Stage progress.</param>
	public void Initialize(BattleStageOpponentData[] opponentData, PlayerStageProgressItem stageProgress)
    {
        RefreshOpponents(opponentData, stageProgress);
    }

    /// <summary>
    /// Updates the view.
    /// </summary>
    /// <param name="opponentData">Opponent data.</param>
    /// <param name="stageProgress">Stage progress.</param>
    public void UpdateView(BattleStageOpponentData[] opponentData, PlayerStageProgressItem stageProgress)
    {
        RefreshOpponents(opponentData, stageProgress);
    }

    /// <summary>
    /// Sets the text color.
    /// </summary>
    /// <param name="textColor">Text color.</param>
    public void SetColor(Color textColor)
    {
        opponentsList.color = textColor;
    }

    /// <summary>
    /// Refreshes the text list of all opponents.
    /// </summary>
    /// <param name="opponentData">Opponent data.</param>
    /// <param name="stageProgress">Stage progress.</param>
    private void RefreshOpponents(BattleStageOpponentData[] opponentData, PlayerStageProgressItem stageProgress)
    {
        // An empty opponent array leaves the text empty.
        StringBuilder opponents = new StringBuilder();
        for (int opponentIndex = 0; opponentIndex < opponentData.Length; opponentIndex++)
        {
            BattleOpponentData opponent = opponentData[opponentIndex].opponent;
            string text = GetTextForOpponent(opponent.displayName, stageProgress);
            // Names are joined with ", " between entries only. Three opponents give "A, ???, C"
            // when the second is unseen.
            if (opponentIndex == 0)
            {
                // Leaving off comma for first item.
                opponents.Append(text);
            }
            else
            {
                opponents.Append(", " + text);
            }
        }
        opponentsList.text = opponents.ToString();
    }

    /// <summary>
    /// Gets what text we should use for the current opponent.
    /// 
    /// Hides the opponent name until the opponent has been seen.
    /// </summary>
    /// <returns>The text for opponent.</returns>
    /// <param name="opponentName">Opponent name.</param>
    /// <param name="stageProgress">Stage progress.</param>
    private string GetTextForOpponent(string opponentName, PlayerStageProgressItem stageProgress)
    {
        // Opponents are looked up by display name, so any that share a display name are revealed
        // together.
        return stageProgress.HasSeenOpponent(opponentName) ? opponentName : MYSTERY_TEXT;
    }
}
