/*
 * Builds a pair of score views, one for the current value and one for the next, from a single
 * prefab under this object, then adds a divider image. Later value and color changes are forwarded
 * to both views. Initialize must run first, because UpdateView and SetColor use the two views it
 * creates.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;

public class BattleStatScoresView : MonoBehaviour
{
    private const string CURRENT_SCORE_OBJ_NAME = "CurrentScore";
    private const string CURRENT_SCORE_TITLE = "Current";
    private const string NEXT_SCORE_OBJ_NAME = "NextScore";
    private const string NEXT_SCORE_TITLE = "Next";
    private const string DIVIDER_ARROW_OBJ_NAME = "Divider";
	private const float NEXT_SCORE_OFFSET = 150f;

    public GameObject statScorePrefab;
    public GameObject dividerArrow;

    private BattleStatScoreView currentScoreView;
    private BattleStatScoreView nextScoreView;

    public void Initialize(float currentScore, float nextScore)
    {
        InitializeScores(currentScore, nextScore);
        dividerArrow.InstantiatePrefab<Image>(DIVIDER_ARROW_OBJ_NAME, transform);
    }

    public void UpdateView(float currentScore, float nextScore)
    {
        currentScoreView.UpdateView(currentScore);
        nextScoreView.UpdateView(nextScore);
    }

    public void SetColor(Color scoreInnerBgColor)
    {
        currentScoreView.SetColor(scoreInnerBgColor);
        nextScoreView.SetColor(scoreInnerBgColor);
    }

    private void InitializeScores(float currentScore, float nextScore)
    {
        currentScoreView = statScorePrefab.InstantiatePrefab<BattleStatScoreView>(CURRENT_SCORE_OBJ_NAME, transform);
        currentScoreView.Initialize(CURRENT_SCORE_TITLE, currentScore);

        nextScoreView = statScorePrefab.InstantiatePrefab<BattleStatScoreView>(NEXT_SCORE_OBJ_NAME, transform);
        nextScoreView.Initialize(NEXT_SCORE_TITLE, nextScore);

        // Only the next score is moved, horizontally by NEXT_SCORE_OFFSET (150), so the current
        // score keeps the prefab's own anchored position and the two sit side by side.
        nextScoreView.gameObject.GetRectTransform().SetAnchoredPositionX(NEXT_SCORE_OFFSET);
    }
}
