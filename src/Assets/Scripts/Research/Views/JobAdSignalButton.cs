/*
 * A button whose colors and label depend both on the base disabled state and on whether ads are
 * available. Disabled here means the click timer is running or Main reports the speed boost is not
 * ready.
 */
using UnityEngine;

using Game.Job;

public class JobAdSignalButton : AbstractButtonView
{
    private bool adsAvailable;

    protected override bool IsDisabled { get { return ClickTimerActive || !Main.IsSpeedBoostReady(); } }

    protected override void ToggleButtonStatus()
    {
        for (int i = 0; i < bgGraphics.Count; i++)
        {
            bgGraphics[i].color = (IsDisabled || !adsAvailable) ? disabledBgColor : defaultBgColor;
        }

        for (int i = 0; i < textGraphics.Count; i++)
        {
            textGraphics[i].color = ((IsDisabled || !adsAvailable)) ? disabledTextColor : defaultTextColor;
            // Disabled takes priority, so "TUNING SIGNAL" shows even when ads are available.
            // Otherwise the label depends on adsAvailable. The colors dim when either condition
            // holds.
            textGraphics[i].text = IsDisabled ? "TUNING SIGNAL" : adsAvailable ? "RECEIVE SIGNAL" : "NO SIGNAL DETECTED";
        }
    }

    public void ToggleButtonState(bool adsAvailable)
    {
        this.adsAvailable = adsAvailable;
        ToggleButtonStatus();
    }
}
