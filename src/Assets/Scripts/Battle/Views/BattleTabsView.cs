/*
 * Runs the row of battle tabs. It creates one tab object per unlocked tab, keeps the active list
 * ordered by each tab's sortPriority, and places the tabs left to right. It also styles the open
 * tab and shows only that tab's content panel. Initialize starts with just the Battle tab, and
 * UnlockTab adds further tabs, each at most once. A click travels from BattleTabView.SwitchToTab
 * to SwitchToTab here, which calls the outer callback before restyling. RecalculateTabs takes the
 * open tab from Main.currentBattleTab instead of tracking it locally.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Game.Battle;

public class BattleTabsView : MonoBehaviour
{
    private const float TAB_OFFSET_X = 106f;

    private List<BattleTab> activeTabs;
    private List<Image> tabObjects;
    /// <summary>
    /// Keyed by tab, with that tab's Image as the value. Dictionary.Add throws on a repeated tab,
    /// and UnlockTab's Contains check keeps that from happening.
    /// </summary>
    private Dictionary<BattleTab, Image> imageToTabMap;

    public GameObject tabPrefab;
    public GameObject tabExample;
    public Sprite tabOpened;
    public Sprite tabClosed;

    private System.Action<BattleTab> switchToTab;

    public GameObject battleTabContent;
    public GameObject equipmentTabContent;
    public GameObject loadoutTabContent;
    public GameObject statsTabContent;

    private static Color SELECTED_TEXT_COLOR = Color.white;
    private static Color DISABLED_TEXT_COLOR = new Color(84f/255, 84f/255, 84f/255);
    private static Color ENABLED_BG_COLOR = new Color(60f/255, 60f/255, 60f/255);
    private static Color DISABLED_BG_COLOR = Color.white;

    public void Awake()
    {
        // All panels start hidden; Initialize then shows only the Battle panel.
        battleTabContent.SetActive(false);
        equipmentTabContent.SetActive(false);
        loadoutTabContent.SetActive(false);
        statsTabContent.SetActive(false);
    }

    public void Initialize(System.Action<BattleTab> switchToTab)
    {
        tabExample.SetActive(false);
        imageToTabMap = new Dictionary<BattleTab, Image>();

        activeTabs = new List<BattleTab>()
        {
            BattleTab.Battle
        };

        tabObjects = new List<Image>();
        this.switchToTab = switchToTab;

        // The order of these calls matters: sort first, then create the objects, then place them
        // by sorted index, then style, then show content.
        UpdateActiveTabs();
        InstantiateTabs(activeTabs);
        RepositionTabs();
        UpdateTabImages(BattleTab.Battle);
        EnableContentForTab(BattleTab.Battle);
    }

    public void UnlockTab(BattleTab tab)
    {
        if (!activeTabs.Contains(tab))
        {
            activeTabs.Add(tab);
            InstantiateTabs(new List<BattleTab>() { tab });
            // A newly unlocked tab is created first so that the repositioning inside
            // RecalculateTabs finds its Image in the map.
            RecalculateTabs();
        }
    }

    public void RecalculateTabs()
    {
        UpdateActiveTabs();
        RepositionTabs();
        // Highlighting follows Main.currentBattleTab, so it is correct only if the switchToTab
        // callback keeps that value up to date.
        UpdateTabImages(Main.currentBattleTab);
    }

    private void InstantiateTabs(List<BattleTab> newTabs)
    {
        for (var tabIndex = 0; tabIndex < newTabs.Count; ++tabIndex)
        {
            BattleTab tab = newTabs[tabIndex];
            GameObject go = Instantiate(tabPrefab);
            go.name = tab.ToString();
            go.transform.SetParent(transform, false);

            Image tabImage = go.GetComponent<Image>();
            BattleTabView view = go.GetComponent<BattleTabView>();
            view.Initialize(tab, SwitchToTab);

            tabImage.sprite = tabClosed;
            tabObjects.Add(tabImage);
            // This throws if the tab already has an entry, which is why new tabs must pass through
            // UnlockTab's Contains check.
            imageToTabMap.Add(tab, tabImage);
        }
    }

    private void RepositionTabs()
    {
        for (var tabIndex = 0; tabIndex < activeTabs.Count; ++tabIndex)
        {
            Image tabImage = imageToTabMap[activeTabs[tabIndex]];
            var position = tabImage.gameObject.transform as RectTransform;
            // Tabs sit 106 units apart by sorted index, keeping their existing y; for example,
            // index 2 goes to x = 212.
            position.anchoredPosition = new Vector2(tabIndex * TAB_OFFSET_X, position.anchoredPosition.y);
        }
    }

    private void UpdateActiveTabs()
    {
        activeTabs.Sort((tab1, tab2) =>
        {
            // Sorts in ascending sortPriority, so lower values go further left. List.Sort is not
            // stable, so tabs with equal priority may swap.
            return ReferenceDataManager.GetBattleTabData(tab1).sortPriority.CompareTo(ReferenceDataManager.GetBattleTabData(tab2).sortPriority);
        });
    }

    private void UpdateTabImages(BattleTab openTab)
    {
        foreach (KeyValuePair<BattleTab, Image> entry in imageToTabMap)
        {
            BattleTabView view = entry.Value.gameObject.GetComponent<BattleTabView>();

            if (entry.Key == openTab)
            {
                entry.Value.color = ENABLED_BG_COLOR;
                view.tabLabel.color = SELECTED_TEXT_COLOR;
                entry.Value.sprite = tabOpened;
            }
            else
            {
                entry.Value.color = DISABLED_BG_COLOR;
                view.tabLabel.color = DISABLED_TEXT_COLOR;
                entry.Value.sprite = tabClosed;
            }

            // Each view was initialized with the same tab as its map key, so this matches the
            // check above. The open tab's label may grow to size 24, the others only to 20.
            if (view.LinkedTab == openTab)
            {
                view.tabLabel.resizeTextMaxSize = 24;
            }
            else
            {
                view.tabLabel.resizeTextMaxSize = 20;
            }
        }
    }

    private void EnableContentForTab(BattleTab tab)
    {
        // At most one panel is active. A tab other than these four hides them all.
        battleTabContent.SetActive(tab == BattleTab.Battle);
        equipmentTabContent.SetActive(tab == BattleTab.Equipment);
        loadoutTabContent.SetActive(tab == BattleTab.Loadout);
        statsTabContent.SetActive(tab == BattleTab.Stats);
    }

    public void SwitchToTab(BattleTab tab)
    {
        AudioController.PlayAndDestroy("ClickSound", 0.2f);
        // The outer callback runs before the styling, and the styling uses the tab passed in, not
        // Main.currentBattleTab.
        switchToTab(tab);
        UpdateTabImages(tab);
        EnableContentForTab(tab);
    }
}
