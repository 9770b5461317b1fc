using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class ResearchTests
{
    private readonly ITestOutputHelper output;
    public ResearchTests(ITestOutputHelper output) { this.output = output; }

    private void Dump(Transform t, string indent)
    {
        var comps = t.gameObject.GetComponentsInChildren<Component>().Where(c => c.gameObject == t.gameObject).Select(c => c.GetType().Name);
        var txt = t.gameObject.GetComponentsInChildren<Text>().FirstOrDefault(c => c.gameObject == t.gameObject);
        output.WriteLine(indent + t.gameObject.name + (t.gameObject.activeSelf ? "" : " (off)") + " [" + string.Join(",", comps) + "]" + (txt != null ? " '" + txt.text + "'" : ""));
        foreach (Transform c in t) Dump(c, indent + "  ");
    }

    private void State(Main main, string label)
    {
        output.WriteLine("== " + label);
        output.WriteLine("topics: " + string.Join(", ", main.researchController.researchItems.Select(v => v.name + ":" + v.researchTopic.currentTier + (v.researchTopic.unlocked ? "U" : "") + (v.gameObject.activeSelf ? "A" : ""))));
        output.WriteLine("jobs: " + string.Join(", ", main.jobPanelDict.Select(p => p.Key + (p.Value.job.unlocked ? "U" : "") + (p.Value.gameObject.activeInHierarchy ? "A" : ""))));
        output.WriteLine("nav: " + main.navMenu.gameObject.activeSelf + " log=" + main.navMenu.logButton.activeSelf + " combat=" + main.navMenu.combatButton.activeSelf + " page=" + main.navMenu.currentPage + " title='" + main.pageTitle.text + "'");
        output.WriteLine("RP=" + main.resourceCollection[ResourceType.RP] + " logs=" + string.Join(" | ", main.logController.logMessages));
    }

    [Fact]
    public void Explore()
    {
        var err = new System.IO.StringWriter(); Console.SetError(err);
        using var game = new GameRunner();
        Main main;
        try { main = game.Start(); } catch { output.WriteLine("ERR: " + err); throw; }
        State(main, "start");
        game.Type("ItemAdd Item2 3");
        game.Wait(1);
        State(main, "metal 3");
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "1");
        game.Wait(1);
        State(main, "research page");
        game.Type("ItemAdd RP 50");
        string B = "Main/researchPage/scrollContentContainer/";
        game.Tap(B + "Basics", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "basics 1");
        game.Tap(B + "Basics", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "basics 2");
        game.Tap(B + "Basics", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "basics 3");
        game.Tap(B + "Upgrades", "ResearchItemView.AttemptResearch"); game.Wait(0.5f);
        game.Tap(B + "Upgrades", "ResearchItemView.AttemptResearch"); game.Wait(0.5f);
        game.Tap(B + "Upgrades", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "upgrades");
        game.Tap(B + "Combat", "ResearchItemView.AttemptResearch"); game.Wait(0.5f);
        game.Tap(B + "Combat", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "combat");
        game.Type("ItemAdd RP 50");
        game.Tap(B + "Combat", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "combat 1");
        output.WriteLine("battle tabs: " + string.Join(",", main.battleTabsView.GetComponentsInChildren<BattleTabView>().Select(b => b.name + b.gameObject.activeSelf)));
        game.Tap(B + "Combat", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "combat 2");
        output.WriteLine("slots=" + main.player.UnlockedSkillSlots + " caves=" + main.player.GetStageProgress("Caves").IsUnlocked + " lib=" + main.player.GetSkillStoreHistory("Arcane Library").Unlocked);
        game.Tap(B + "Combat", "ResearchItemView.AttemptResearch"); game.Wait(0.5f); State(main, "combat 3");
        for (int p = 0; p < 4; p++) {
            game.Tap("Main/navMenu", "NavMenuView.OnClick", p.ToString()); game.Wait(0.5f);
            output.WriteLine("page " + p + ": cur=" + main.navMenu.currentPage + " title='" + main.pageTitle.text + "' tabs=" + main.tabsView.gameObject.activeSelf + " btabs=" + main.battleTabsView.gameObject.activeSelf + " pages=" + main.productionPage.activeSelf + main.researchPage.activeSelf + main.logView.gameObject.activeSelf + main.navMenu.combatPage.activeSelf + " panels=" + string.Join(",", main.jobPanelDict.Where(x => x.Value.gameObject.activeInHierarchy).Select(x => x.Key)));
        }
        output.WriteLine("notif: " + main.notificationPanelView.notificationText.text + " body=" + main.notificationPanelView.notificationBody.activeSelf);
        Dump(main.logView.transform, "");
        game.Tap("Main/battleTabsView/Equipment", "BattleTabView.SwitchToTab"); game.Wait(0.5f);
        game.Type("ItemAdd Item6 10"); game.Wait(0.5f);
        foreach (var b in Host.FindAll<BattleEquipmentStoreItemButton>()) { string path = b.name; for (var t = b.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path; output.WriteLine("store button: " + path); }
        for (int n = 0; n < 6; n++) { game.Tap("Main/notificationPanelView", "NotificationPanelView.OnAnimationComplete"); game.Wait(0.2f); output.WriteLine("notif " + n + ": " + main.notificationPanelView.notificationText.text + " body=" + main.notificationPanelView.notificationBody.activeSelf); }
        game.Type("ItemAdd Item1 50"); game.Wait(1);
        var before = main.logController.GetSortedLogs();
        output.WriteLine("sorted: " + string.Join(" | ", before));
        int slots = main.player.UnlockedSkillSlots;
        main = game.Restart();
        State(main, "restarted");
        output.WriteLine("sorted: " + string.Join(" | ", main.logController.GetSortedLogs()));
        output.WriteLine("view: " + string.Join(" | ", main.logView.logMessages.Select(t => t.text)));
        output.WriteLine("slots=" + main.player.UnlockedSkillSlots + " was " + slots + " caves=" + main.player.GetStageProgress("Caves").IsUnlocked + " lib=" + main.player.GetSkillStoreHistory("Arcane Library").Unlocked);
        output.WriteLine("btabs: " + string.Join(",", new[]{"Battle","Loadout","Equipment","Stats"}.Select(n => n + (Host.Find("Main/battleTabsView/" + n) != null))));
        output.WriteLine("boost=" + main.jobPanelDict[ResourceType.Item1].job.boostUnlocked);
        output.WriteLine("ERR: " + err.ToString().Substring(0, Math.Min(5000, err.ToString().Length)));
    }
}
