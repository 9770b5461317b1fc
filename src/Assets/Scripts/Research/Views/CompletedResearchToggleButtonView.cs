/*
 * A button whose label alternates between "SHOW COMPLETED" and "HIDE COMPLETED". SetText flips the
 * stored state each time it runs and writes the label for the new state into the first text
 * graphic.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CompletedResearchToggleButtonView : AbstractButtonView
{
    private enum ToggleState
    {
        Show,
        Hide
    }

    private const string SHOW_TEXT = "SHOW COMPLETED";
    private const string HIDE_TEXT = "HIDE COMPLETED";

    private ToggleState toggleState = ToggleState.Hide;
    public void Initialize(Action onClick, bool isHidden)
    {
        base.Initialize(onClick);
        // SetText flips whatever is stored here. So isHidden = true stores Hide, immediately
        // becomes Show, and the label reads "SHOW COMPLETED".
        toggleState = isHidden ? ToggleState.Hide : ToggleState.Show;
        SetText();
    }

    public override void OnClick()
    {
        // The label flips only when a callback is set and the button is not disabled, and it flips
        // before the base click handling runs.
        if (onClick != null && !IsDisabled)
		{
			SetText();
		}

        base.OnClick();
    }

    private void SetText()
    {
        if (toggleState == ToggleState.Show)
        {
            toggleState = ToggleState.Hide;
            textGraphics[0].text = HIDE_TEXT;
        }
        else
        {
            toggleState = ToggleState.Show;
            textGraphics[0].text = SHOW_TEXT;
        }
    }
}
