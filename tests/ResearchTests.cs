/*
 * Drives a running game through GameRunner and checks research topics, event unlocks, the log,
 * queued notifications and the nav menu. Type sends console commands such as ItemAdd, Tap calls a
 * named handler on the scene object at a path, Wait advances game time, and Restart reloads the
 * game from its save and returns the new Main. Most tests reach the research page through
 * OpenResearch and then tap topics through Research, which share the ITEMS path prefix. The last
 * test builds ResearchTopic, EventUnlock and LogController objects directly, and uses Recorded to
 * see which tier unlocks were applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ResearchTests
{
    /// <summary>
    /// Ends with a slash, so a topic name appended to it gives the path of that topic's item view.
    /// </summary>
    private const string ITEMS = "Main/researchPage/scrollContentContainer/";
    private const string NAV = "Main/navMenu";

    [Fact]
    public void TappingTopicsPaysAndAppliesEachTiersUnlocksAndTheHistoryAndHidingFollow()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        Job ore = main.jobPanelDict[ResourceType.Item1].job;
        OpenResearch(game);

        // The first tap comes before any RP is added, so the tier stays at 0.
        game.Tap(ITEMS + "Basics", "ResearchItemView.AttemptResearch");
        Assert.Equal(0, Topic(main, "Basics").currentTier);

        game.Type("ItemAdd RP 20");
        // With 20 RP, one tap moves Basics from tier 0 to tier 2 and RP falls from 20 to 18, so a
        // single paid tap can pass more than one tier.
        game.Tap(ITEMS + "Basics", "ResearchItemView.AttemptResearch");
        Assert.Equal(2, Topic(main, "Basics").currentTier);
        Assert.Equal(18f, main.resourceCollection[ResourceType.RP]);
        Assert.True(main.jobPanelDict[ResourceType.Worker].job.unlocked);
        Assert.True(ore.workersRevealed);
        Assert.True(main.navMenu.logButton.activeSelf);
        Assert.False(main.navMenu.combatButton.activeSelf);

        // Each Research call waits 0.1 s first, so the page can refresh after the previous step
        // before the taps land.
        Research(game, "Basics", 2);
        Assert.True(main.jobPanelDict[ResourceType.Item3].job.unlocked);
        Assert.True(main.jobPanelDict[ResourceType.Item2].job.detailsRevealed);
        Assert.True(ore.boostUnlocked);
        Assert.True(Topic(main, "Upgrades").unlocked);

        // Three taps end at tier 10, so several tiers are crossed for each tap.
        Research(game, "Upgrades", 3);
        Assert.Equal(10, Topic(main, "Upgrades").currentTier);
        Assert.All(Enumerable.Range(0, ore.GetTotalJobUpgrades()), i => Assert.True(ore.IsUpgradeRevealed(i)));

        // Read before Combat is researched, so the check that follows sees only the one slot that
        // Combat adds.
        int slots = main.player.UnlockedSkillSlots;
        game.Type("ItemAdd RP 17");
        Research(game, "Combat", 2);
        Assert.True(main.navMenu.combatButton.activeSelf);
        Assert.All(new[] { ResourceType.Item4, ResourceType.Item5, ResourceType.Item6, ResourceType.Item7 },
            r => Assert.True(main.jobPanelDict[r].job.unlocked));
        Assert.All(new[] { "Loadout", "Equipment", "Stats" }, tab => Assert.NotNull(Host.Find("Main/battleTabsView/" + tab)));
        Assert.Equal(slots + 1, main.player.UnlockedSkillSlots);
        Assert.True(main.player.GetStageProgress("Caves").IsUnlocked);
        Assert.True(main.player.GetSkillStoreHistory("Arcane Library").Unlocked);
        // 17 RP were added before Combat, and 10 remain after its two taps.
        Assert.Equal(10f, main.resourceCollection[ResourceType.RP]);

        game.Tap(ITEMS + "Basics", "ResearchItemView.ShowHistory");
        HistoryPopupView history = main.researchController.historyPopup;
        Assert.True(history.gameObject.activeInHierarchy);
        // The history popup lists the headers of Basics' completed tiers in order, and tiers with
        // an empty header are left out.
        Assert.Equal(new[] { "Hiring", "Record Keeping", "Gearworks", "Timing" }, history.StoredLines.Select(l => l.GetComponent<Text>().text));

        game.Tap("Main/popupPortal", "PopupPortal.HidePopup");
        // With completed research hidden, the finished Basics item is hidden while Combat stays
        // visible. The short wait lets the view update.
        game.Tap("Main/researchPage/toggleButtonView", "CompletedResearchToggleButtonView.OnClick");
        game.Wait(0.1f);
        Assert.False(Host.Find(ITEMS + "Basics").activeSelf);
        Assert.True(Host.Find(ITEMS + "Combat").activeSelf);

        // After the restart Upgrades is still hidden and the button offers to show completed items
        // again, so the toggle state comes back from the save.
        main = game.Restart();
        Assert.False(Host.Find(ITEMS + "Upgrades").activeSelf);
        Assert.Equal("SHOW COMPLETED", main.researchController.toggleButtonView.textGraphics[0].text);
    }

    [Fact]
    public void ALifetimeTotalAppliesItsEventTierOnceWithItsNotificationAndLog()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        // A single Item2 is not enough to show the nav menu.
        game.Type("ItemAdd Item2 1");
        game.Wait(0.5f);
        Assert.False(main.navMenu.gameObject.activeSelf);

        // Adding one more and then taking two away leaves 0 held, but the menu still appears. The
        // event follows the lifetime total, not the amount on hand.
        game.Type("ItemAdd Item2 1");
        game.Type("ItemAdd Item2 -2");
        game.Wait(0.5f);
        Assert.True(main.navMenu.gameObject.activeSelf);
        Assert.True(main.jobPanelDict[ResourceType.RP].job.unlocked);
        Assert.Equal("Research is now possible!", main.notificationPanelView.notificationText.text);
        Assert.Equal(new[] { "Our metal caught the eye of some researchers." }, LogTexts(main));

        // A further Item2 does not apply the same tier again: no second log entry is added. After
        // about ten seconds a queued "New log available." replaces the research notification, and
        // after seven more seconds the panel closes.
        game.Type("ItemAdd Item2 1");
        game.Wait(9.5f);
        Assert.Equal("New log available.", main.notificationPanelView.notificationText.text);
        game.Wait(7f);
        Assert.False(main.notificationPanelView.notificationBody.activeSelf);
        Assert.Single(LogTexts(main));
        Assert.False(main.jobPanelDict[ResourceType.Prestige].job.unlocked);

        // A larger lifetime total reaches a later tier of the same event, which unlocks Prestige
        // with its own notification.
        game.Type("ItemAdd Item2 22");
        game.Wait(0.5f);
        Assert.True(main.jobPanelDict[ResourceType.Prestige].job.unlocked);
        Assert.Equal("Prestige is now possible.", main.notificationPanelView.notificationText.text);
    }

    [Fact]
    public void LogEntriesAppearAtTheirThresholdsWithUnlockMessagesAndComeBackInOrder()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        game.Type("ItemAdd Item1 1");
        game.Wait(0.2f);
        // The first ore produces the first threshold entry.
        Assert.Equal(new[] { "We dug up our first ore." }, LogTexts(main));

        OpenResearch(game);
        game.Type("ItemAdd RP 2");
        game.Tap(ITEMS + "Basics", "ResearchItemView.AttemptResearch");
        game.Wait(0.2f);
        // The researched Basics tiers and the larger ore total add entries from both unlock
        // messages and resource thresholds, and they must come out in exactly this order.
        game.Type("ItemAdd Item1 50");
        game.Wait(0.2f);
        string[] logs =
        {
            "We dug up our first ore.", "Our metal caught the eye of some researchers.", "We hired our first workers.", "We started keeping a log.",
            "The ore pile is growing.", "The mine is busy day and night."
        };
        Assert.Equal(logs, LogTexts(main));

        main = game.Restart();
        // The same list in the same order comes back after a restart, so stored logs keep their
        // ordering.
        Assert.Equal(logs, LogTexts(main));
    }

    [Fact]
    public void QueuedNotificationsShowOneAtATimeUntilTheirAnimationCompletes()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        NotificationPanelView panel = main.notificationPanelView;
        // Two notifications are queued back to back. Only the first is shown while it plays
        // forward.
        game.Type("Notify first");
        game.Type("Notify second");
        game.Wait(0.2f);
        Assert.Equal("first", panel.notificationText.text);
        Assert.False(panel.animator.GetBool("ReverseAnimate"));

        // At 7.4 s the first is still shown, and by 8.0 s the second has replaced it. So the
        // second waits for the first's full showing and closing animation.
        game.Wait(7.2f);
        Assert.Equal("first", panel.notificationText.text);

        game.Wait(0.6f);
        Assert.Equal("second", panel.notificationText.text);
        Assert.True(panel.notificationBody.activeSelf);

        // Once the second has run its course nothing else is queued, and the panel body is hidden.
        game.Wait(7.6f);
        Assert.False(panel.notificationBody.activeSelf);
    }

    [Fact]
    public void TheNavMenuSwitchesPagesTitleTabsAndPanelsAndKeepsLockedButtonsHidden()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        // Before any Item2 is produced, button 1 does nothing and the page stays on Production.
        game.Tap(NAV, "NavMenuView.OnClick", "1");
        Assert.Equal(GamePage.Production, main.navMenu.currentPage);

        game.Type("ItemAdd Item2 2");
        game.Wait(0.2f);
        game.Tap(NAV, "NavMenuView.OnClick", "1");
        game.Wait(0.2f);
        // After 2 Item2 the research page opens with its title. The production tabs and job panels
        // are hidden, and the log and combat buttons stay hidden because they are still locked.
        Assert.True(main.researchPage.activeSelf);
        Assert.False(main.productionPage.activeSelf);
        Assert.Equal("RESEARCH", main.pageTitle.text);
        Assert.False(main.tabsView.gameObject.activeSelf);
        Assert.False(main.jobPanelDict[ResourceType.Item1].gameObject.activeInHierarchy);
        Assert.False(main.navMenu.logButton.activeSelf);
        Assert.False(main.navMenu.combatButton.activeSelf);

        game.Tap(NAV, "NavMenuView.OnClick", "0");
        game.Wait(0.2f);
        Assert.True(main.productionPage.activeSelf);
        // Going back to production clears the title and shows the job panels again.
        Assert.Equal(string.Empty, main.pageTitle.text);
        Assert.True(main.jobPanelDict[ResourceType.Item1].gameObject.activeInHierarchy);

        // Unlocking the nav menu by command lets buttons 2 and 3 open the log and combat pages,
        // and each switch hides the other page.
        game.Type("UIUnlock NavMenu");
        game.Tap(NAV, "NavMenuView.OnClick", "2");
        Assert.True(main.logView.gameObject.activeSelf);
        Assert.Equal("LOG", main.pageTitle.text);
        game.Tap(NAV, "NavMenuView.OnClick", "3");
        Assert.True(main.navMenu.combatPage.activeSelf);
        Assert.False(main.logView.gameObject.activeSelf);
        Assert.True(main.battleTabsView.gameObject.activeSelf);
    }

    [Fact]
    public void RestartReplaysResearchEventAndSkillStoreUnlocks()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        OpenResearch(game);
        game.Type("ItemAdd RP 20");
        Research(game, "Basics", 3);
        Research(game, "Upgrades", 3);
        game.Type("ItemAdd RP 17");
        Research(game, "Combat", 2);
        game.Tap(NAV, "NavMenuView.OnClick", "3");
        game.Tap("Main/battleTabsView/Equipment", "BattleTabView.SwitchToTab");
        // Two Item6 pay for the Armory store item, which brings the skill slots to 4 and adds the
        // training log line.
        game.Type("ItemAdd Item6 2");
        game.Wait(0.2f);
        game.Tap("Main/combatPage/equipmentViewController/storeView/itemsContainer/Armory/StoreItemButton", "BattleEquipmentStoreItemButton.OnClick");
        game.Wait(0.1f);
        int slots = main.player.UnlockedSkillSlots;
        string[] logs = LogTexts(main);
        Assert.Equal(4, slots);
        Assert.Contains("Our training paid off: one more skill fits in the loadout.", logs);

        // Everything checked below was reached through research taps, events and a store purchase.
        // After the restart the same state has to be rebuilt from the save, including the Arcane
        // Library store entry and the full log.
        main = game.Restart();

        Assert.True(main.navMenu.gameObject.activeSelf);
        Assert.True(main.navMenu.logButton.activeSelf);
        Assert.True(main.navMenu.combatButton.activeSelf);
        Assert.All(new[] { ResourceType.RP, ResourceType.Worker, ResourceType.Item3, ResourceType.Item4 },
            r => Assert.True(main.jobPanelDict[r].job.unlocked));
        Assert.True(main.jobPanelDict[ResourceType.Item1].job.boostUnlocked);
        Assert.True(Topic(main, "Combat").unlocked);
        Assert.All(new[] { "Loadout", "Equipment", "Stats" }, tab => Assert.NotNull(Host.Find("Main/battleTabsView/" + tab)));
        Assert.Equal(slots, main.player.UnlockedSkillSlots);
        Assert.True(main.player.GetStageProgress("Caves").IsUnlocked);
        Assert.NotNull(Host.Find("Main/combatPage/equipmentViewController/storeView/itemsContainer/Arcane Library"));
        Assert.Equal(logs, LogTexts(main));
    }

    [Fact]
    public void TopicTiersAutoUnlockAvailabilityEventThresholdsAndLogRules()
    {
        using var game = new GameRunner();
        game.Start();
        // Both caps are set to 100 so the quantities added below are held rather than capped.
        var resources = new ResourceCollection();
        resources.SetBaseResourceCap(ResourceType.RP, 100);
        resources.SetBaseResourceCap(ResourceType.Item2, 100);
        var applied = new List<string>();
        // Each tier costs RP and carries one Recorded unlock, which adds the tier's header to
        // applied when it is applied. Tier 0 costs 2, tier 1 is an auto tier that costs 0, and
        // tier 2 costs 3.
        ResearchTopicTier Tier(float cost, bool auto, string header, string log) =>
            new ResearchTopicTier(cost, ResourceType.RP, auto, new List<ResearchUnlock> { new Recorded(applied, header) }, "", header, "", log);
        var topic = new ResearchTopic("T", ResearchReference.Research1,
            new[] { Tier(2, false, "a", ""), Tier(0, true, "", ""), Tier(3, false, "c", "") }, 0, true);

        Assert.False(topic.IsAvailable(resources));
        // Upgrading with no RP changes nothing and applies no unlock.
        topic.Upgrade(resources);
        Assert.Equal(0, topic.currentTier);
        Assert.Empty(applied);

        resources.UpdateResourceQuantity(ResourceType.RP, 4);
        Assert.True(topic.IsAvailable(resources));
        // With 4 RP, one Upgrade pays 2 for tier "a" and then takes the free auto tier as well.
        // The topic ends at tier 2 with 2 RP left, and both unlocks are applied in order.
        topic.Upgrade(resources);
        Assert.Equal(2, topic.currentTier);
        Assert.Equal(new[] { "a", "" }, applied);
        Assert.Equal(2f, resources[ResourceType.RP]);
        // Only headers that are not empty count as unlock messages.
        Assert.Equal(new[] { "a" }, topic.GetAvailableUnlockMessages());
        // 2 RP is less than the 3 that tier 2 costs.
        Assert.False(topic.IsAvailable(resources));

        resources.UpdateResourceQuantity(ResourceType.RP, 1);
        topic.Upgrade(resources);
        Assert.True(topic.IsComplete());
        Assert.False(topic.IsAvailable(resources));
        // Upgrading a completed topic charges nothing, so RP stays at 0 after the final tier took
        // all 3.
        topic.Upgrade(resources);
        Assert.Equal(0f, resources[ResourceType.RP]);

        applied.Clear();
        topic.currentTier = 2;
        // Replaying at tier 2 applies the unlocks of tiers 0 and 1 again, in order, without a
        // purchase.
        topic.ReplayUnlocks();
        Assert.Equal(new[] { "a", "" }, applied);

        var unlock = new EventUnlock("E", ResourceType.Item2, new[]
        {
            new EventUnlockTier(2, new List<ResearchUnlock>(), "", ""), new EventUnlockTier(5, new List<ResearchUnlock>(), "", "")
        });
        resources.UpdateResourceQuantity(ResourceType.Item2, 1);
        Assert.False(unlock.IsAvailable(resources));
        // Quantity is back to 0, but the lifetime total of 2 meets the first threshold. Once
        // currentTier is 2, past both tiers, nothing is available.
        resources.UpdateResourceQuantity(ResourceType.Item2, 1);
        resources.UpdateResourceQuantity(ResourceType.Item2, -2);
        Assert.True(unlock.IsAvailable(resources));
        unlock.currentTier = 2;
        Assert.False(unlock.IsAvailable(resources));

        var logData = new LogData
        {
            logTriggerResource = ResourceType.Item2,
            logEntries = new[]
            {
                new LogDataEntry { resourceThreshold = 1, message = "one" }, new LogDataEntry { resourceThreshold = 2, message = "two" },
                new LogDataEntry { resourceThreshold = 9, message = "nine" }
            }
        };
        var log = new LogController(new List<LogData> { logData });
        log.AddLogMessage("unlock", "Research_R_0");
        // The Item2 lifetime total of 2 passes the thresholds of 1 and 2 but not 9. The added
        // unlock message comes after them, and a second check finds nothing new. With
        // LogNotificationSuppression at its starting value, no notification is queued.
        Assert.Equal(new[] { "one", "two", "unlock" }, log.CheckForNewLogs(resources));
        Assert.Empty(log.CheckForNewLogs(resources));
        Assert.Null(NotificationManager.GetInstance().NextMessage());

        var earlier = new LogController(new List<LogData> { logData });
        // The loaded unlock time for Research_R_0 is a day ahead, so that entry sorts after the
        // threshold logs.
        earlier.LoadLogUnlockList(new List<LogUnlock> { new LogUnlock("Research_R_0", DateTime.Now.AddDays(1)) });
        earlier.AddLogMessage("unlock", "Research_R_0");
        earlier.CheckForNewLogs(resources);
        Assert.Equal(new[] { "one", "two", "unlock" }, earlier.GetSortedLogs());

        earlier.LogNotificationSuppression = false;
        earlier.AddLogMessage("a", "x");
        earlier.AddLogMessage("b", "y");
        earlier.CheckForNewLogs(resources);
        // Logs found in two checks close together produce only one "New log available."
        // notification.
        earlier.AddLogMessage("c", "z");
        earlier.CheckForNewLogs(resources);
        Assert.Equal("New log available.", NotificationManager.GetInstance().NextMessage().message);
        Assert.Null(NotificationManager.GetInstance().NextMessage());
        // After the timer advances by 3 s, a new log queues a notification again.
        earlier.UpdateTimers(3f);
        earlier.AddLogMessage("d", "w");
        earlier.CheckForNewLogs(resources);
        Assert.NotNull(NotificationManager.GetInstance().NextMessage());
    }

    /// <summary>
    /// 2 Item2 make research reachable, as the nav menu test shows, and the short wait lets that
    /// take effect before nav button 1 is tapped.
    /// </summary>
    private static void OpenResearch(GameRunner game)
    {
        game.Type("ItemAdd Item2 2");
        game.Wait(0.1f);
        game.Tap(NAV, "NavMenuView.OnClick", "1");
    }

    private static void Research(GameRunner game, string topic, int taps)
    {
        game.Wait(0.1f);
        for (int i = 0; i < taps; i++) game.Tap(ITEMS + topic, "ResearchItemView.AttemptResearch");
    }

    /// <summary>
    /// First throws if no research item has a topic with that name.
    /// </summary>
    private static ResearchTopic Topic(Main main, string name) =>
        main.researchController.researchItems.Select(i => i.researchTopic).First(t => t.name == name);

    /// <summary>
    /// Reads the log texts as the log view shows them, in display order.
    /// </summary>
    private static string[] LogTexts(Main main) => main.logView.logMessages.Select(t => t.text).ToArray();

    /// <summary>
    /// ResearchUnlock test double. Applying it appends its name to a list shared with the test, so
    /// tests can check which unlocks ran and in what order.
    /// </summary>
    private sealed class Recorded : ResearchUnlock
    {
        private readonly List<string> applied;
        private readonly string name;

        public Recorded(List<string> applied, string name)
        {
            this.applied = applied;
            this.name = name;
        }

        public void ApplyUnlock() => applied.Add(name);
    }
}
