/*
 * One credits section: a role header, an optional subtitle and one text per name stacked downward;
 * its rect is stretched to the height GetHeight reports, which SettingsCreditsView uses to stack
 * sections.
 */
using Game.Extensions;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class SettingsCreditsSectionView : MonoBehaviour {

	private const float CREDIT_NAME_PADDING = 10f;

	public GameObject creditNamePrefab;

	public Text sectionHeader;

	public Text sectionSubtitle;

	public RectTransform nameContainer;

	private float sectionHeaderHeight;

	private List<Text> creditNames;

	public void Initialize(CreditSection creditSection) {

		creditNames = new List<Text>();
		// The header height starts the running height; a subtitle adds to it.
		sectionHeaderHeight = sectionHeader.gameObject.GetRectTransform().rect.height;

		// create text areas for names
		for(int i = 0; i < creditSection.names.Length; i++) {
			string creditName = creditSection.names[i];
			Text creditNameArea = creditNamePrefab.InstantiatePrefab<Text>(creditName, nameContainer);
			creditNameArea.text = creditName;
			creditNames.Add(creditNameArea);
			PositionCreditName(creditNameArea.gameObject.GetRectTransform(), i);
		}

		sectionHeader.text = creditSection.role;
		
		// move section header above container
		if (creditSection.Subtitle != null) {
			sectionSubtitle.text = creditSection.Subtitle;
			// adjust positions
			sectionHeaderHeight += sectionSubtitle.gameObject.GetRectTransform().rect.height;
			nameContainer.SetAnchoredPositionY(nameContainer.anchoredPosition.y - sectionSubtitle.gameObject.GetRectTransform().rect.height);
		} else {
			sectionSubtitle.gameObject.SetActive(false);
		}

		// resize height of the container
		var rectTransform = gameObject.GetRectTransform();
		// Moves the bottom edge to -GetHeight() so the rect fits its contents.
		rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, -GetHeight());
	}

	public float GetHeight() {
		// Example: header 50 and 3 names of height 30 give 50 + 3 × 40 = 170. Only valid after
		// Initialize has filled creditNames.
		return sectionHeaderHeight + creditNames.Count * (creditNamePrefab.GetRectTransform().rect.height + CREDIT_NAME_PADDING);
	}

	private void PositionCreditName(RectTransform creditName, int position) {
		// Row i sits at -i × (height + 10): with height 30, rows land at 0, -40, -80.
		creditName.SetAnchoredPositionY(position * -(creditName.rect.height + CREDIT_NAME_PADDING));
	}
}
