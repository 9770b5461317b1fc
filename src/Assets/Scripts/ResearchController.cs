/*
 * Builds the research list: Initialize copies and sorts the topics by descending priority, creates
 * one row per topic, hides locked topics and, when the saved preference says so, completed ones,
 * then sizes the scroll content and stacks the visible rows. UpdateResearchTopicViews repeats that
 * visibility pass on the existing rows and relayouts when the visible count changed or the
 * completed-research toggle flipped. ToggleCompletedResearchHidden saves the choice to PlayerPrefs
 * and sets a dirty flag that the next update reads.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ResearchController : MonoBehaviour {

	public List<ResearchItemView> researchItems;
	public GameObject researchItemExample;
	public GameObject researchItemPrefab;
	public Image backgroundImage;
	public HistoryPopupView historyPopup;
	public CompletedResearchToggleButtonView toggleButtonView;
	public SettingsButtonView settingsButtonView;
	public Action<ResearchTopic> attemptResearch;

	public GameObject scrollContentContainer;
	
	/// <summary>
	/// Visible count from the last pass, compared against to decide whether to resize and restack.
	/// </summary>
	private int visibleResearchItems = 0;

	private bool completedResearchHidden;

	/// <summary>
	/// Forces the next UpdateResearchTopicViews to relayout after a toggle even if the visible
	/// count is unchanged; cleared once that relayout runs.
	/// </summary>
	private bool toggleDirtyFlag;
	
	private void Awake() {
		// PlayerPrefs.GetInt returns 0 for a missing key, so completed research shows by default.
		completedResearchHidden = PlayerPrefs.GetInt(Main.RESEARCH_HIDE_PREF_KEY) == 1;
	}
	
	public void Initialize(List<ResearchTopic> researchTopics, Action<ResearchTopic> attemptResearch, Func<ResearchTopic, bool> isResearchAvailable) {
		historyPopup.Initialize();
		toggleButtonView.Initialize(ToggleCompletedResearchHidden, PlayerPrefs.GetInt(Main.RESEARCH_HIDE_PREF_KEY) == 1);

		researchItemExample.SetActive(false);
		researchItems = new List<ResearchItemView>();
		List<ResearchTopic> orderedTopics = GetOrderedResearchTopics(researchTopics);
		var hasCompletedResearch = false;

		for (int i = 0; i < orderedTopics.Count; i++) {
			var go = Instantiate(researchItemPrefab);
			var researchTopic = orderedTopics[i];
			go.name = researchTopic.name;
			var rt = (RectTransform) go.transform;
			// Provisional position; CompressResearchItemViews below replaces it once hidden rows
			// are known.
			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, i*rt.rect.height);
			go.transform.SetParent(scrollContentContainer.transform, false);

			ResearchItemView researchItemView = go.GetComponent<ResearchItemView>();
			researchItemView.Initialize(researchTopic, attemptResearch, DisplayResearchHistory, isResearchAvailable);
			researchItems.Add(researchItemView);

			// A row is hidden when its topic is locked, or complete while the hide preference is
			// on.
			var hidden = (researchItemView.researchTopic.IsComplete() && completedResearchHidden) || !researchTopic.unlocked;
			
			if (hidden) {
				go.SetActive(false);
			} else {
				visibleResearchItems++;
			}

			// Hidden completed topics count too, so the toggle button stays reachable to show them
			// again.
			hasCompletedResearch = hasCompletedResearch || researchTopic.IsComplete();
		}

		// resize content container to fit visible child items
		var contentContainerRT = (RectTransform) scrollContentContainer.transform;
		// Example: prefab height 100 and 4 visible rows give a content height of 400.
		contentContainerRT.sizeDelta = new Vector2(contentContainerRT.sizeDelta.x, ((RectTransform)researchItemPrefab.transform).rect.height * visibleResearchItems);

		CompressResearchItemViews();
		toggleButtonView.gameObject.SetActive(gameObject.activeInHierarchy && hasCompletedResearch);
		settingsButtonView.gameObject.SetActive(gameObject.activeInHierarchy);
	}

	public void DisplayResearchHistory(ResearchTopic researchTopic) {
		historyPopup.ShowHistoryPopup(researchTopic.GetAvailableUnlockMessages());
	}

	/// <summary>
	/// Only shows, hides and relayouts the rows built in Initialize; it adds no rows for new
	/// topics.
	/// </summary>
	public void UpdateResearchTopicViews() {
		int newVisibleItems = 0;
		bool hasCompletedResearch = false;

		// show or hide items depending on whether they're unlocked
		for(int i = 0; i < researchItems.Count; i++) {
			var researchItemView = researchItems[i];

			var hidden = (researchItemView.researchTopic.IsComplete() && completedResearchHidden) || !researchItemView.researchTopic.unlocked;

			if (!hidden) {
				researchItemView.gameObject.SetActive(true);
				newVisibleItems++;
			}

			if (hidden && researchItemView.gameObject.activeSelf) {
				researchItemView.gameObject.SetActive(false);
			}
			else if (!hidden && !researchItemView.gameObject.activeSelf) {
				researchItemView.gameObject.SetActive(true);
			}

			hasCompletedResearch = hasCompletedResearch || researchItemView.researchTopic.IsComplete();
		}

		// resize content container only when visible item count changes
		if(newVisibleItems != visibleResearchItems || toggleDirtyFlag) {
			var contentContainerRT = (RectTransform)scrollContentContainer.transform;
			contentContainerRT.sizeDelta = new Vector2(contentContainerRT.sizeDelta.x, ((RectTransform)researchItemPrefab.transform).rect.height * newVisibleItems);

			// compress: push views so that there are no gaps left vertically
			CompressResearchItemViews();

			toggleDirtyFlag = false;
		}

		// Saved after the comparison above so the next call compares against this pass.
		visibleResearchItems = newVisibleItems;
		toggleButtonView.gameObject.SetActive(gameObject.activeInHierarchy && hasCompletedResearch);
		settingsButtonView.gameObject.SetActive(gameObject.activeInHierarchy);
	}

	private List<ResearchTopic> GetOrderedResearchTopics(List<ResearchTopic> researchTopics) {
		var list = new List<ResearchTopic>();
		list.AddRange(researchTopics);
		list.Sort(
			(ResearchTopic topic1, ResearchTopic topic2) => {
				// Comparing topic2 to topic1 gives descending order, so priority 5 precedes 3;
				// List.Sort is unstable, so equal priorities have no fixed order.
				return topic2.sortPriority.CompareTo(topic1.sortPriority);
			}
		);

		return list;
	}

	/// <summary>
	/// Push research item rect transforms vertically so that they stack on top of each other
	/// </summary>
	private void CompressResearchItemViews() {
		// -1 means no visible row yet, so rows before the first visible one sit at y 0.
		int lastVisibleItemIndex = -1;

		for (int i = 0; i < researchItems.Count; i++) {
			var researchItem = researchItems[i];
			var rt = (RectTransform)researchItem.transform;
			var yPos = 0f;

			// stack bottom of unlocked items on top of last unlocked item (ignoring hidden completed research)
			if (lastVisibleItemIndex > -1) {
				var lastResearchItem = researchItems[lastVisibleItemIndex];
				var lastRt = (RectTransform)lastResearchItem.transform;
				yPos = lastRt.anchoredPosition.y + lastRt.rect.height;
			}

			rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, yPos);

			// Uses the same visibility rule as Initialize and UpdateResearchTopicViews, so only
			// rows those passes show advance the stack.
			if (researchItem.researchTopic.unlocked && !(researchItem.researchTopic.IsComplete() && IsCompletedResearchHidden())) {
				lastVisibleItemIndex = i;
			}
		}
	}

	/// <summary>
	/// Rows change only on the next UpdateResearchTopicViews call.
	/// </summary>
	public void ToggleCompletedResearchHidden() {
		completedResearchHidden = !completedResearchHidden;
		PlayerPrefs.SetInt(Main.RESEARCH_HIDE_PREF_KEY, completedResearchHidden ? 1 : 0);
		PlayerPrefs.Save();
		toggleDirtyFlag = true;
	}

	private bool IsCompletedResearchHidden() {
		return completedResearchHidden;
	}
}
