/*
 * Settings button: Initialize passes the settings callbacks on to the popup and registers, as the
 * click action, activating that popup and handing it to the popup portal.
 */
using System;

using UnityEngine;

public class SettingsButtonView : AbstractButtonView {

	public SettingsPopupView settingsPopup;
	public PopupPortal popupPortal;
	
	public void Initialize(Action resetGame, Func<bool> toggleAudio, bool audioStatus, Func<bool> toggleDarkMode, bool isDarkMode) {
		this.settingsPopup.Initialize(resetGame, toggleAudio, audioStatus, toggleDarkMode, isDarkMode);

		base.Initialize(ShowSettingsPopup);
	}

	private void ShowSettingsPopup() {
		settingsPopup.gameObject.SetActive(true);
		popupPortal.SetAsPopup(settingsPopup.gameObject);
	}
}
