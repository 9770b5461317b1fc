/*
 * One row of the research list: shows a topic's name, next tier message and cost, forwards button
 * presses to callbacks supplied by its controller, and each frame recolors the research and
 * history buttons from the availability callback and the popup state.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ResearchItemView : MonoBehaviour {

	public ResearchTopic researchTopic;
	public Text itemLabel;
	public Text tierLabel;
	public Text researchButtonCostLabel;
	public Text researchButtonMainLabel;

	public Image button;

	private Action<ResearchTopic> attemptResearch;
	private Action<ResearchTopic> showHistory;
	private Func<ResearchTopic, bool> isResearchAvailable;

	public Color disabledColor;
	public Color disabledTextColor;
	public Color enabledColor;
	public Color enabledTextColor;

	public Image historyButton;
	public Text historyButtonText;

	public PopupPortal popupPortal;

	public void Initialize(ResearchTopic researchTopic, Action<ResearchTopic> attemptResearch, Action<ResearchTopic> showHistory, Func<ResearchTopic, bool> isResearchAvailable) {
		this.attemptResearch = attemptResearch;
		this.researchTopic = researchTopic;
		this.showHistory = showHistory;
		this.isResearchAvailable = isResearchAvailable;
		// Looks up the scene's PopupPortal so Update can check whether a history popup is open
		// under it.
		popupPortal = (PopupPortal)FindObjectOfType(typeof(PopupPortal));

		SetText();
	}

	private void SetText() {
		
		// currentTier indexes the next tier to buy; once it reaches tiers.Length every tier is
		// bought. Example: 3 tiers and currentTier 3 shows Complete.
		if (researchTopic.tiers.Length > researchTopic.currentTier) {
			
			ResearchTopicTier currentTier = researchTopic.tiers[researchTopic.currentTier];

			itemLabel.text = researchTopic.name;	
			tierLabel.text = "Next: " + currentTier.tierMessage;
			researchButtonCostLabel.text = "Cost: " + currentTier.cost + " " + ReferenceDataManager.GetNameForItem(currentTier.currency);
		
		} else {
			
			itemLabel.text = researchTopic.name;
			tierLabel.text = "Complete";
			researchButtonCostLabel.text = "Complete";
		}
	}

	public void AttemptResearch() {
		// Needs an unbought tier and a true availability callback; otherwise only the reject sound
		// plays.
		if (researchTopic.tiers.Length > researchTopic.currentTier && isResearchAvailable(researchTopic)) {
			AudioController.PlaySound("ClickSound", false);
			AudioController.PlayAndDestroy("UpgradeSound", 0f, 0.4f);
			attemptResearch(researchTopic);
			// Refreshes the labels, since the callback may have advanced the tier.
			SetText();
		} else {
			AudioController.PlayAndDestroy("RejectWorker", 0f, 0.3f);
		}
	}

	public void ShowHistory() {
		// History exists only once at least one tier has been bought.
		if (researchTopic.currentTier > 0) {
			showHistory(researchTopic);
		}
	}

	private void Update() {
		// update button colors
		if (isResearchAvailable(researchTopic)) {
			button.color = enabledColor;
			researchButtonCostLabel.color = enabledTextColor;
			researchButtonMainLabel.color = enabledTextColor;
		} else {
			button.color = disabledColor;
			researchButtonCostLabel.color = disabledTextColor;
			researchButtonMainLabel.color = disabledTextColor;
		}

		// enable history button when research is purchased
		historyButton.gameObject.transform.parent.gameObject.SetActive(researchTopic.currentTier > 0);

		HistoryPopupView historyPopupView = popupPortal.gameObject.GetComponentInChildren<HistoryPopupView>();
		// Dims the history button while a history popup is active under the portal.
		if (historyPopupView != null && historyPopupView.gameObject.activeSelf) {
			historyButton.color = disabledColor;
			historyButtonText.color = disabledTextColor;
		} else {
			historyButton.color = enabledColor;
			historyButtonText.color = enabledTextColor;
		}
	}
}
