using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;

/// <summary>
/// Handles populating progress in stage details view.
/// </summary>
public class BattleStageDetailsProgress : MonoBehaviour
{
    /// <summary>
    /// Default label when more battles are needed.
    /// </summary>
    private const string DEFAULT_LABEL = "WINS TO BOSS";
    /// <summary>
    /// Ready for boss label after target has been met.
    /// </summary>
    private const string READY_LABEL = "READY FOR BOSS";

    /// <summary>
    /// Color to fill progress bar when it's completed.
    /// </summary>
    private static Color BOSS_READY_FILL_COLOR = new Color(0, 1f, 39f/255f);
    /// <summary>
    /// Default color to fill progress bar.
    /// </summary>
    private static Color DEFAULT_FILL_COLOR = Color.white;

    /// <summary>
    /// The progress bar.
    /// </summary>
    public BattleProgress progressBar;
    /// <summary>
    /// The label text is displayed above progress bar.
    /// </summary>
    public Text progressLabel;
    /// <summary>
    /// The text to label progress bar's values.
    /// </summary>
    public Text progressValues;
    /// <summary>
    /// The progress bar background.
    /// </summary>
    public Image bgImage;

    /// <summary>
    /// Initialize the specified current and max.
    /// </summary>
    /// <param name="current">Current.</param>
    /// <param name="max">Max.</param>
    public void Initialize(float current, float max)
    {
        // Initialize sets up the bar and also applies the first progress values; UpdateView does
        // only the latter.
        progressBar.Initialize(current, max);
        progressBar.UpdateProgress(current, max);
        SetValuesText(current, max);
        // Ready means current has reached max. With a max of 0, any non-negative current counts as
        // ready.
        SetProgressFillColor(current >= max);
        SetLabelText(current >= max);
    }

    /// <summary>
    /// Updates the view.
    /// </summary>
    /// <param name="current">Current.</param>
    /// <param name="max">Max.</param>
    public void UpdateView(float current, float max)
    {
        // The fill color and the label are re-evaluated on every update, so progress dropping
        // below max returns both to their defaults.
        progressBar.UpdateProgress(current, max);
        SetValuesText(current, max);
        SetProgressFillColor(current >= max);
        SetLabelText(current >= max);
    }

    /// <summary>
    /// Sets the color of the component.
    /// </summary>
    /// <param name="bgColor">Background color.</param>
    /// <param name="textColor">Text color.</param>
    public void SetColor(Color bgColor, Color textColor)
    {
        bgImage.color = bgColor;
        progressLabel.color = textColor;
        progressValues.color = textColor;
    }

    /// <summary>
    /// Sets the values text.
    /// </summary>
    /// <param name="current">Current.</param>
    /// <param name="max">Max.</param>
    private void SetValuesText(float current, float max)
    {
        progressValues.text = CreateValuesText(current, max);
    }

    /// <summary>
    /// Sets the label text.
    /// </summary>
    /// <param name="progressFull">If set to <c>true</c> progress full.</param>
    private void SetLabelText(bool progressFull)
    {
        if (progressFull)
        {
            progressLabel.text = READY_LABEL;
        }
        else
        {
            progressLabel.text = DEFAULT_LABEL;
        }
    }

    /// <summary>
    /// Creates the values text.
    /// </summary>
    /// <returns>The values text.</returns>
    /// <param name="current">Current.</param>
    /// <param name="max">Max.</param>
    private string CreateValuesText(float current, float max) 
    {
        // Uses default float formatting, so 3 and 5 give "3/5", and 2.5 and 5 give "2.5/5".
        return current + "/" + max;
    }

    /// <summary>
    /// Sets the color of the progress bar's fill based on whether progress is completed.
    /// </summary>
    /// <param name="progressFull">If set to <c>true</c> progress full.</param>
    private void SetProgressFillColor(bool progressFull)
    {
        if (progressFull)
        {
            // The ready color marks the bar as full; the label switches at the same threshold.
            progressBar.SetFillColor(BOSS_READY_FILL_COLOR);
        }
        else
        {
            progressBar.SetFillColor(DEFAULT_FILL_COLOR);
        }
    }
}
