/*
 * Settings popup with two screens: a column of four toggle rows (sound, dark mode, credits, reset
 * progress) plus player info, and a credits page with a back button. Initialize stores the
 * callbacks, fills player info and credits, and creates the rows; each row's button runs a private
 * handler that calls the stored callback and updates that row's label. Reset needs repeated taps,
 * counted in resetGameTaps and cleared when the credits open or the popup is disabled.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Game.Extensions;

public class SettingsPopupView : MonoBehaviour {

	private const string AUDIO_TOGGLE_SECTION_OBJ_NAME = "AudioToggleSection";
	private const string DARK_MODE_TOGGLE_SECTION_OBJ_NAME = "DarkModeToggleSection";
	private const string CREDITS_TOGGLE_SECTION_OBJ_NAME = "CreditsToggleSection";
	private const string RESET_PROGRESS_SECTION_OBJ_NAME = "ResetProgressToggleSection";

	private const string CREDITS_HEADER_TEXT = "CREDITS";
	private const string SETTINGS_HEADER_TEXT = "SETTINGS";

	private const string TOGGLE_AUDIO_TEXT = "Toggle Sound";
	private const string TOGGLE_DARK_MODE_TEXT = "Toggle Dark Mode";
	private const string TOGGLE_CREDITS_TEXT = "Show Credits";
	private const string RESET_PROGRESS_TEXT = "Reset Progress";

	/// <summary>
	/// Label per tap count, indexed by resetGameTaps.
	/// </summary>
	private string[] RESET_PROGRESS_LABELS = new string[] { "RESET", "YOU SURE?", "SUPER SURE?" };
	private const string CREDITS_LABEL = "SHOW";
	private const string SOUND_ENABLED_LABEL = "TURN OFF";
	private const string SOUND_DISABLED_LABEL = "TURN ON";

	/// <summary>
	/// Each row sits 80 units below the previous: positions 0 to 3 give y 0, -80, -160, -240.
	/// </summary>
	private const float TOGGLE_OFFSET_Y = -80;

	/// <summary>
	/// Reset fires on the tap after this many confirmations, so on the third tap overall.
	/// </summary>
	private const int TAPS_TO_RESET_PROGRESS = 2;

	public GameObject toggleSectionPrefab;

	public Image bgImage;

	public RectTransform togglesContainer;

	public RectTransform creditsContainer;

	public SettingsPlayerInfoView playerInfoSection;

	public SettingsCreditsView creditsView;

	public GameObject backButtonView;

	public Text headerText;

	private SettingsToggleSectionView audioToggleSection;

	private SettingsToggleSectionView darkModeToggleSection;

	private SettingsToggleSectionView creditsToggleSection;

	private SettingsToggleSectionView resetProgressSection;

	private Func<bool> toggleAudio;

	private Func<bool> toggleDarkMode;

	private Action resetGame;

	private int resetGameTaps = 0;

	public void Initialize(Action resetGame, Func<bool> toggleAudio, bool audioStatus, Func<bool> toggleDarkMode, bool darkModeStatus) {
		this.toggleAudio = toggleAudio;
		this.toggleDarkMode = toggleDarkMode;
		this.resetGame = resetGame;

		playerInfoSection.Initialize(Main.userId);
		creditsView.Initialize();

		// Row labels start from the passed statuses; the dark-mode row uses the same on/off label
		// mapping as sound.
		audioToggleSection = CreateToggle(AUDIO_TOGGLE_SECTION_OBJ_NAME, TOGGLE_AUDIO_TEXT, ToggleAudio, 0, GetTextForAudioStatus(audioStatus));
		darkModeToggleSection = CreateToggle(DARK_MODE_TOGGLE_SECTION_OBJ_NAME, TOGGLE_DARK_MODE_TEXT, ToggleDarkMode, 1, GetTextForAudioStatus(darkModeStatus));
		creditsToggleSection = CreateToggle(CREDITS_TOGGLE_SECTION_OBJ_NAME, TOGGLE_CREDITS_TEXT, ShowCredits, 2, CREDITS_LABEL);
		resetProgressSection = CreateToggle(RESET_PROGRESS_SECTION_OBJ_NAME, RESET_PROGRESS_TEXT, ResetProgress, 3, RESET_PROGRESS_LABELS[resetGameTaps]);

		// The popup opens on the settings screen.
		ShowToggles();
	}

	public void OnGoBack() {
		AudioController.PlayAndDestroy("ClickSound", 0.2f);
		ShowToggles();
	}

	/// <summary>
	/// Needs Initialize first, since the toggle sections are created there. Header, player info and
	/// credit texts take textColor; every row's label and button are recolored.
	/// </summary>
	public void SetColors(Color bgColor, Color textColor, Color buttonBgColor, Color buttonTextColor) {
		bgImage.color = bgColor;
		headerText.color = textColor;

		Text[] playerInfoSectionTexts = playerInfoSection.GetComponentsInChildren<Text>();
		foreach (Text textLabel in playerInfoSectionTexts) {
			textLabel.color = textColor;
		}
		audioToggleSection.toggleLabel.color = textColor;
		darkModeToggleSection.toggleLabel.color = textColor;
		creditsToggleSection.toggleLabel.color = textColor;
		resetProgressSection.toggleLabel.color = textColor;

		audioToggleSection.buttonView.SetButtonBGColor(buttonBgColor);
		audioToggleSection.buttonView.SetButtonTextColor(buttonTextColor);

		creditsToggleSection.buttonView.SetButtonBGColor(buttonBgColor);
		creditsToggleSection.buttonView.SetButtonTextColor(buttonTextColor);

		resetProgressSection.buttonView.SetButtonBGColor(buttonBgColor);
		resetProgressSection.buttonView.SetButtonTextColor(buttonTextColor);

		darkModeToggleSection.buttonView.SetButtonBGColor(buttonBgColor);
		darkModeToggleSection.buttonView.SetButtonTextColor(buttonTextColor);

		Text[] creditsViewTexts = creditsView.GetComponentsInChildren<Text>();
		foreach (Text textLabel in creditsViewTexts) {
			textLabel.color = textColor;
		}
	}

	private SettingsToggleSectionView CreateToggle(string objName, string toggleText, Action callback, int position, string buttonLabel) {
		SettingsToggleSectionView view = toggleSectionPrefab.InstantiatePrefab<SettingsToggleSectionView>(objName, togglesContainer);
		view.Initialize(toggleText, callback);
		view.gameObject.GetRectTransform().SetAnchoredPositionY(TOGGLE_OFFSET_Y * position);
		view.SetButtonText(buttonLabel);
		return view;
	}

	private void ToggleAudio() {
		if (toggleAudio != null) {
			// The callback returns the new state, which picks the label: true shows TURN OFF.
			var status = toggleAudio();
			audioToggleSection.SetButtonText(GetTextForAudioStatus(status));
		}
	}

	private void ToggleDarkMode() {
		if (toggleDarkMode != null) {
			var status = toggleDarkMode();
			darkModeToggleSection.SetButtonText(GetTextForAudioStatus(status));
		}
	}

	private string GetTextForAudioStatus(bool status) {
		return status ? SOUND_ENABLED_LABEL : SOUND_DISABLED_LABEL;
	}

	private void ShowCredits() {
		creditsContainer.gameObject.SetActive(true);
		togglesContainer.gameObject.SetActive(false);
		playerInfoSection.gameObject.SetActive(false);
		backButtonView.SetActive(true);
		// Leaving the settings screen abandons any reset confirmation in progress.
		ResetProgressTaps();
		headerText.text = CREDITS_HEADER_TEXT;

	}

	private void ShowToggles() {
		creditsContainer.gameObject.SetActive(false);
		togglesContainer.gameObject.SetActive(true);
		playerInfoSection.gameObject.SetActive(true);
		backButtonView.SetActive(false);
		headerText.text = SETTINGS_HEADER_TEXT;
	}

	private void ResetProgress() {
		// Trace: taps 0, a tap sets 1 (YOU SURE?), a tap sets 2 (SUPER SURE?), and the next tap
		// with taps at 2 calls resetGame.
		if(resetGame != null && resetGameTaps >= TAPS_TO_RESET_PROGRESS) {
			resetGame();
		} else {
			resetGameTaps++;
			resetProgressSection.SetButtonText(RESET_PROGRESS_LABELS[resetGameTaps]);
		}
	}

	private void ResetProgressTaps() {
		resetGameTaps = 0;
		resetProgressSection.SetButtonText(RESET_PROGRESS_LABELS[resetGameTaps]);
	}

	/// <summary>
	/// Runs when the popup closes, so the next opening shows the settings screen with the reset
	/// count back at zero.
	/// </summary>
	void OnDisable() {
		ShowToggles();
		ResetProgressTaps();
	}
}
