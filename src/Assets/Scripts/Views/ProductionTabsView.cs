/*
 * Builds and maintains a row of tab buttons, one for each ProductionTab that has at least one
 * unlocked job. UpdateActiveTabs adds newly unlocked tabs and sorts them, InstantiateNewTabs
 * creates a prefab for each new tab and records it in two tab-keyed maps, and RepositionTabs lays
 * them out in sorted order. UpdateTabImages marks the open tab with a different sprite and sizing.
 * For alerts, UpdateTabAlerts keeps a decaying counter per tab, CreateAlertTransition queues a
 * colour timer, and Update advances those timers to tint the tabs. Initialize creates every
 * collection, so it must run before any other member is used.
 */
using System.Collections.Generic;
using Game.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ProductionTabsView: MonoBehaviour {
  /// <summary>
  /// This is the horizontal gap placed between neighbouring tabs.
  /// </summary>
  private const float TAB_OFFSET_X = 5f;
  public List<ProductionTab> activeTabs;

  private List<UnityEngine.UI.Image> tabObjects;
  /// <summary>
  /// This maps each tab to the Image of its instantiated prefab, and RepositionTabs and the alert
  /// code look tabs up here.
  /// </summary>
  private Dictionary<ProductionTab, UnityEngine.UI.Image> imageToTabMap;
  private Dictionary<ProductionTab, ProductionTabView> viewToTabMap;
  public GameObject tabPrefab;
  public GameObject tabExample;
  public Sprite tabOpened;
  public Sprite tabClosed;
  public UnityEngine.UI.Text fullText;
  private System.Action<ProductionTab> switchToTab;
  private Animator animator;
  public GameObject workerInventory;
  public GameObject topBG;
  public GameObject topBGBorder;
  public RectTransform productionPage;
  private static UnityEngine.Color alertBGTint = new UnityEngine.Color(1,0.26666668f,0.26666668f, 1);
  private static UnityEngine.Color alertIconTint = new UnityEngine.Color(38f/255f,38f/255f,38f/255f, 1);
  /// <summary>
  /// This caps the alert level. An alerted tab jumps straight to 20, then loses one for each
  /// UpdateTabAlerts call in which it is not alerted.
  /// </summary>
  private const int MAX_TAB_ALERTS = 20;
  private Dictionary<ProductionTab, int> tabAlerts;
  /// <summary>
  /// A null entry means no colour transition is running. UpdateActiveTabs seeds every tab with null
  /// so the lookups in Update do not throw.
  /// </summary>
  private Dictionary<ProductionTab, AlertTransitionTimer> tabAlertTimers;

  void OnDisable() {
    // This restores the label's alpha, which SwitchToTab sets to zero before triggering the
    // animation.
    this.fullText.color = Color.white;
  }

  void Update() {
    for(var i = 0; i < activeTabs.Count; i++) {
      ProductionTab tab = activeTabs[i];
      if(tabAlertTimers[tab] != null) {
        var animTimer = tabAlertTimers[tab];
        animTimer.Update(Time.deltaTime);
        var fillPercent = animTimer.FillPercent;
        // The timer is dropped once complete, but this frame's fillPercent is still applied below,
        // so the final colour is reached.
        if(animTimer.Complete) {
          tabAlertTimers[tab] = null;
        }
        
        UnityEngine.UI.Image tabImage = imageToTabMap[tab];
        ProductionTabView tabView = viewToTabMap[tab];

        // A fillPercent of 0 gives plain white and 1 gives the full alert tint; the icon blends
        // from its own colour in the same way.
        tabImage.color = Color.Lerp(Color.white, alertBGTint, fillPercent);
        tabView.tabIcon.color = Color.Lerp(tabView.iconColor, alertIconTint, fillPercent);
      }
    }
  }

  public void Initialize(List<Job> jobs, System.Action<ProductionTab> switchToTab) {
    animator = this.GetComponent<Animator>();
    tabExample.SetActive(false);
    imageToTabMap = new Dictionary<ProductionTab, UnityEngine.UI.Image>();
    viewToTabMap = new Dictionary<ProductionTab, ProductionTabView>();
    activeTabs = new List<ProductionTab>();
    tabObjects = new List<UnityEngine.UI.Image>();
    tabAlerts = new Dictionary<ProductionTab, int>();
    tabAlertTimers = new Dictionary<ProductionTab, AlertTransitionTimer>();
    this.switchToTab = switchToTab;

    UpdateActiveTabs(jobs);
    RepositionTabs();
    // The first label and open tab are always Tab1.
    UpdateLabelForTab(ProductionTab.Tab1);
    UpdateTabImages(ProductionTab.Tab1);
  }

  public bool IsTabDisplayRequired {
    get {
      // With one tab or none, the tab row is not needed.
      return this.activeTabs.Count > 1;
    }
  }

  public void RecalculateTabs(List<Job> jobs) {
    UpdateActiveTabs(jobs);
    RepositionTabs();
    UpdateTabImages(Main.currentTab);
  }

  public void UpdateTabAlerts(List<ProductionTab> alertedTabs) {
    for(int i = 0; i < this.activeTabs.Count; i++) {
      
      ProductionTab tab = this.activeTabs[i];
      int currentTabAlert = tabAlerts[tab];
      if(alertedTabs.Contains(tab)) {
        // Adding MAX_TAB_ALERTS and clamping means any alert sets the level to exactly 20. Without
        // an alert it decays 20, 19 and so on, reaching 0 after 20 calls.
        tabAlerts[tab] = Mathf.Min(tabAlerts[tab] + MAX_TAB_ALERTS, MAX_TAB_ALERTS);
      }
      else {
        tabAlerts[tab] = Mathf.Max(tabAlerts[tab] - 1, 0);
      }
      int nextTabAlert = tabAlerts[tab];

      if(nextTabAlert > 0) {
        // The colour eases from the old level to the new one.
        CreateAlertTransition(tab, currentTabAlert, nextTabAlert);
      }
      else {
        UnityEngine.UI.Image tabImage = imageToTabMap[tab];
        ProductionTabView tabView = viewToTabMap[tab];
        tabAlertTimers[tab] = null;
        tabImage.color = Color.white;
        tabView.ResetIconColor();
      }
    }
  }

  private void CreateAlertTransition(ProductionTab alertingTab, int currentAlerts, int nextAlerts) {
    // Levels become fractions of the cap, so going from 20 to 19 gives a transition from 1.0 to
    // 0.95.
    var currentPercent = currentAlerts / (float)MAX_TAB_ALERTS;
    var nextPercent = nextAlerts / (float)MAX_TAB_ALERTS;
    tabAlertTimers[alertingTab] = new AlertTransitionTimer(0.1f, currentPercent, nextPercent);
  }

  private void InstantiateNewTabs(List<ProductionTab> newTabs) {
    for(int i = 0; i < newTabs.Count; i++) {
      ProductionTab tab = newTabs[i];
      var tabObject = GameObject.Instantiate(tabPrefab);
      tabObject.name = tab.ToString();
      tabObject.transform.SetParent(this.transform, false);
      var tabImage = tabObject.GetComponent<UnityEngine.UI.Image>();
      var tabView = tabObject.GetComponent<ProductionTabView>();
      // Clicks on the tab route back through this view's SwitchToTab.
      tabView.Initialize(tab, this.SwitchToTab);

      tabImage.sprite = tabClosed;
      tabObjects.Add(tabImage);
      // Dictionary.Add throws on a duplicate key. Only tabs UpdateActiveTabs has just added arrive
      // here, so each tab is added once.
      imageToTabMap.Add(tab, tabImage);
      viewToTabMap.Add(tab, tabView);
    }
  }

  private void RepositionTabs() {
    for(int i = 0; i < this.activeTabs.Count; i++) {
      var tabImage = imageToTabMap[activeTabs[i]];
      var transform = (RectTransform)tabImage.gameObject.transform;
      // Tabs sit at i times (width + 5), so 100-wide tabs land at 0, 105 and 210, and the Y
      // position is kept.
      transform.anchoredPosition = new Vector2(i * (transform.rect.width + TAB_OFFSET_X), transform.anchoredPosition.y);
    }
  }

  private void UpdateActiveTabs(List<Job> jobs) {
    var newTabs = new List<ProductionTab>();
    for(int i = 0; i < jobs.Count; i++) {
      var job = jobs[i];
      // Locked jobs are skipped, and several jobs that share a tab still produce only one tab.
      if(!activeTabs.Contains(job.productionTab) && job.unlocked) {
        activeTabs.Add(job.productionTab);
        tabAlertTimers.Add(job.productionTab, null);
        tabAlerts.Add(job.productionTab, 0);
        newTabs.Add(job.productionTab);
      }
    }
    // Sorting by the reference data's sortPriority makes list order match the left-to-right order
    // used in RepositionTabs.
    activeTabs.Sort((ProductionTab tab1, ProductionTab tab2) => ReferenceDataManager.GetTabData(tab1).sortPriority.CompareTo(ReferenceDataManager.GetTabData(tab2).sortPriority));
    
    InstantiateNewTabs(newTabs);
    UpdateSceneForTabReveal();
  }

  private void UpdateSceneForTabReveal() {
    // The production page moves down when the tab row is shown and up when it is hidden.
    productionPage.SetAnchoredPositionY(IsTabDisplayRequired ? -60 : 30);
  }

  private void UpdateTabImages(ProductionTab openTab) {
    foreach(KeyValuePair<ProductionTab, UnityEngine.UI.Image> iter in imageToTabMap) {
      var tabView = iter.Value.gameObject.GetComponent<ProductionTabView>();
      if(iter.Key == openTab) {
        iter.Value.sprite = tabOpened;
        
      }
      else {
        iter.Value.sprite = tabClosed;
      }
      var tabLabelRect = tabView.tabLabel.gameObject.GetRectTransform();
      // The open tab gets a larger maximum label size, a raised label offset and tighter icon
      // insets than the closed tabs.
      if(tabView.LinkedTab == openTab) {
        tabView.tabLabel.resizeTextMaxSize = 40;
        tabLabelRect.offsetMin = new Vector2(tabLabelRect.offsetMin.x, 36f);
        if(tabView.tabIcon != null) {
          tabView.tabIcon.gameObject.GetRectTransform().offsetMin = new Vector2(16, 40);
          tabView.tabIcon.gameObject.GetRectTransform().offsetMax = new Vector2(-16, -40);
        }
      }
      else {
        tabLabelRect.offsetMin = new Vector2(tabLabelRect.offsetMin.x, 30);
        tabView.tabLabel.resizeTextMaxSize = 30;
        if(tabView.tabIcon != null) {
          tabView.tabIcon.gameObject.GetRectTransform().offsetMin = new Vector2(17, 40);
          tabView.tabIcon.gameObject.GetRectTransform().offsetMax = new Vector2(-17, -43);
        }
      }
    }
  }
      
  private void UpdateLabelForTab(ProductionTab tab) {
    TabData tabData = ReferenceDataManager.GetTabData(tab);
    this.fullText.text = tabData.fullName;
  }


  public void SwitchToTab(ProductionTab tab) {
    AudioController.PlayAndDestroy("ClickSound", 0.2f);
    // The click sound plays even when the current tab is tapped again.
    if(tab == Main.currentTab) {
      return;
    }
    fullText.color = Color.white;
    UpdateLabelForTab(tab);
    // The reveal animation starts only from the Idle state. During a running animation the label
    // text changes without restarting the animation.
    if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
      fullText.color = new Color(1,1,1,0);
      animator.SetTrigger("Animate");
    }
    this.switchToTab(tab);
    UpdateTabImages(tab);
  }


}
