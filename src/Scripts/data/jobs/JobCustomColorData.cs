/*
 * Custom job colors: one simple color, or separate text and progress bar colors, chosen by mode.
 */
using System;
using UnityEngine;

[Serializable]
public class JobCustomColorData {
    public JobCustomColorMode customColorMode;
    public Color simple;
    public Color complexText;
    public Color complexProgressFill;
    public Color complexProgressBorder;
    public Color complexProgressBG;
}
