/*
 * One settings row: a label and a button whose click runs the given callback; SetButtonText writes
 * the button's first text graphic.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class SettingsToggleSectionView : MonoBehaviour {

	public Text toggleLabel;

	public AbstractButtonView buttonView;

	public void Initialize(string toggleLabelText, Action toggleCallback) {
		buttonView.Initialize(toggleCallback);
		toggleLabel.text = toggleLabelText;
	}

	public void SetButtonText(string buttonText) {
		buttonView.textGraphics[0].text = buttonText;
	}
}
