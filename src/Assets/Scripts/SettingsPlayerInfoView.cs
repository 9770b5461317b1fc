/*
 * Shows the given user id in a text label on the settings screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPlayerInfoView : MonoBehaviour {

	public Text userIdText;

	public void Initialize(string userId) {
		userIdText.text = userId;
	}

}
