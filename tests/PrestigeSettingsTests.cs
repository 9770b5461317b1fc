/*
 * Plays the whole game through GameRunner to check prestige, the ad speed boost, the settings
 * popup, the typed console, and the outgoing analytics and OSC messages. Each test starts a fresh
 * runner and sets up state quickly with typed console lines. It then taps objects by their scene
 * hierarchy path and method name, and reads results back from Main, its views, PlayerPrefs and the
 * recording analytics lists. Time moves only through game.Wait, global speed, Host.Pause and edits
 * to pausedDateTime, so expected numbers are worked out from those steps. The path constants and
 * helpers at the end are shared by the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using com.adjust.sdk;
using UnityEngine;
using UnityEngine.Analytics;
using Velrilix.Library.Analog.Events;
using Xunit;

public class PrestigeSettingsTests
{
    /// <summary>
    /// Hierarchy paths used with Tap and Host.Find; they must match object names in the loaded
    /// scene.
    /// </summary>
    private const string ORE = "Main/productionPage/Ore";
    private const string PRESTIGE = "Main/productionPage/Prestige";
    private const string AD_BUTTON = "Main/productionPage/Speed Boost/jobAdView/signalButton";
    private const string SETTINGS = "Main/researchPage/settingsButton";
    /// <summary>
    /// Ends with a slash so a section name can be appended directly.
    /// </summary>
    private const string TOGGLES = "Main/popupPortal/settingsPopup/togglesContainer/";

    [Fact]
    public void PrestigeExplainsTheRequirementThenAsksTwiceAndRestartsFaster()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        // Unlocks the prestige job by command, then switches to the tab that shows it so its views
        // are populated.
        game.Type("JobUnlock Prestige");
        game.Tap("Main/tabsView/Tab2", "ProductionTabView.SwitchToTab");
        game.Wait(0.2f);
        JobPanelView panel = main.jobPanelDict[ResourceType.Prestige];
        PrestigeViewController prestige = panel.prestigeViewController;
        Assert.Equal("None", prestige.mainCurrentBonus.text);
        Assert.Equal("1.05x", prestige.mainNextBonus.text);

        // Without the required item the tap shows an error and counts as no confirmation tap.
        game.Tap(PRESTIGE + "/jobButton", "JobButtonView.OnClick");
        Assert.Equal("YOU MUST EARN A GEAR TO PRESTIGE!", panel.detailsArrowView.errorText.text);
        Assert.Equal(0, prestige.prestigeTaps);

        // Item3 meets the requirement. The four Item7 move the next bonus from 1.05x to 1.09x,
        // which fits 1 + 0.05 for the prestige + 4 × 0.01.
        game.Type("ItemAdd Item3 1");
        game.Type("ItemAdd Item7 4");
        game.Wait(0.2f);
        Assert.Equal(panel.jobButton.enabledBgColor, panel.jobButton.BG.color);
        Assert.Equal("1.09x", prestige.mainNextBonus.text);
        // The first two taps only ask for confirmation and save nothing to PlayerPrefs; the third
        // performs the prestige.
        string[] asked = { "ARE YOU SURE?", "ABSOLUTELY SURE?" };
        foreach (string question in asked)
        {
            game.Tap(PRESTIGE + "/jobButton", "JobButtonView.OnClick");
            Assert.Equal(question, prestige.buttonText.text);
            Assert.Equal(0, PlayerPrefs.GetInt(Main.PRESTIGE_TOTAL_PREF_KEY));
            game.Wait(2.1f);
        }
        game.Tap(PRESTIGE + "/jobButton", "JobButtonView.OnClick");
        // The third tap records one prestige and the four Item7 counted toward the bonus.
        Assert.Equal(1, PlayerPrefs.GetInt(Main.PRESTIGE_TOTAL_PREF_KEY));
        Assert.Equal(4, PlayerPrefs.GetInt(Main.PRESTIGE_BONUS_RESOURCE_COUNT_PREF_KEY));

        // Waits until Main is ready again after the prestige, then closes and reopens the app to
        // check what persisted.
        game.WaitForStartup();
        main = game.Restart();
        // After the restart, Item3 is gone while the 1.09 effect and the prestige and ad jobs
        // survive.
        Assert.Equal(0f, main.resourceCollection[ResourceType.Item3]);
        Assert.Equal(1.09f, main.GetPrestigeEffect(), 4);
        Assert.True(main.jobPanelDict[ResourceType.Prestige].job.unlocked);
        Assert.True(main.jobPanelDict[ResourceType.Ad].job.unlocked);
        Assert.Equal("1.09x", main.jobPanelDict[ResourceType.Prestige].prestigeViewController.mainCurrentBonus.text);
        Assert.Equal("1.09x", main.jobPanelDict[ResourceType.Prestige].simplifiedView.resourceQuantity.text);
        game.Tap(ORE, "JobPanelView.ManualJobStart");
        game.Wait(0.5f);
        // The manual Ore job runs 0.5 s at 1.09x speed: 0.5 × 1.09 = 0.545 progress.
        Assert.Equal(0.5f * 1.09f, main.jobPanelDict[ResourceType.Item1].job.GetProgress(), 0.001f);
    }

    [Fact]
    public void WatchingTheAdBoostsJobsUntilItsTimerRunsOutThenItRecharges()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        game.Type("JobUnlock Ad");
        game.Tap("Main/tabsView/Tab8", "ProductionTabView.SwitchToTab");
        game.Wait(0.2f);
        JobAdView adView = main.jobPanelDict[ResourceType.Ad].jobAdView;
        Assert.Equal("None", adView.accelerationText.text);
        // A fresh ad job shows a full bar, ready to use.
        Assert.Equal("600/600", adView.progressBarView.quantity.text);

        game.Tap(AD_BUTTON, "JobAdSignalButton.OnClick");
        game.Wait(1f);
        Assert.Equal("1.5X", adView.accelerationText.text);
        // One second into the boost the remaining time reads 9m 59s, which fits a 600 s duration.
        Assert.Equal("9m 59s", adView.timeRemainingText.text);
        Assert.Equal("0.97/600", adView.progressBarView.quantity.text);
        // A second tap while the boost runs must leave the timer untouched.
        float timer = Main.speedBoostTimer;
        game.Tap(AD_BUTTON, "JobAdSignalButton.OnClick");
        Assert.Equal(timer, Main.speedBoostTimer);

        game.Tap("Main/tabsView/Tab1", "ProductionTabView.SwitchToTab");
        game.Tap(ORE, "JobPanelView.ManualJobStart");
        game.Wait(0.5f);
        // The Ore job at 1.5x for 0.5 s reaches 0.75 progress.
        Assert.Equal(0.75f, main.jobPanelDict[ResourceType.Item1].job.GetProgress(), 2);

        // At global speed 200, 3.1 s of waiting is 620 s of game time, past the boost's 600 s, so
        // the boost is off and the multiplier is back to 1.
        game.Type("SetGlobalSpeed 200");
        game.Wait(3.1f);
        Assert.False(Main.SpeedBoostEnabled);
        Assert.True(Main.IsSpeedBoostReady());
        Assert.Equal(1f, main.GetTotalSpeedBoostMultiplier());
    }

    [Fact]
    public void PrestigeAndBoostAddUpAndTheBoostTimersRunAlsoWhileTheAppIsPaused()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        // Sets the lifetime counters directly instead of prestiging twice.
        Main.totalLifetimePrestiges = 2;
        Main.lifetimePrestigeBonus = 3;
        game.Type("ItemAdd Item7 5");
        // The values add up as 1 + 2 × 0.05 + 3 × 0.01 = 1.13. The next prestige adds 0.05 plus 5
        // × 0.01 for the held Item7, so the next total is 1.23.
        Assert.Equal(1.13f, main.GetPrestigeEffect(), 0.0001f);
        Assert.Equal(1.13f, main.GetTotalSpeedBoostMultiplier(), 0.0001f);
        Assert.Equal(0.05f, main.GetNextPrestigeBonus(), 0.0001f);
        Assert.Equal(1.23f, main.GetNextTotalPrestigeEffect(), 0.0001f);

        // The boost adds 0.5 to the prestige effect: 1.13 + 0.5 = 1.63, not 1.5 × 1.13 = 1.695. A
        // second trigger while active returns false.
        Assert.True(main.TriggerTimeAcceleration());
        Assert.Equal(1.63f, main.GetTotalSpeedBoostMultiplier(), 0.0001f);
        Assert.False(main.TriggerTimeAcceleration());
        game.Type("SetGlobalSpeed 2");
        game.Wait(1f);
        // At global speed 2, one second of waiting takes 2 s off the boost timer.
        Assert.Equal(Main.SPEED_BOOST_DURATION - 2f, Main.speedBoostTimer, 0.01f);

        // Pausing, moving the pause time back 100 s and resuming stands for 100 s away. Both
        // timers drop by 102 in total: the 2 s from before plus 100 s not scaled by the global
        // speed.
        Host.Pause(true);
        main.pausedDateTime = main.pausedDateTime.AddSeconds(-100);
        Host.Pause(false);
        Assert.Equal(Main.SPEED_BOOST_DURATION - 102f, Main.speedBoostTimer, 0.5f);
        Assert.Equal(Main.SPEED_BOOST_RECHARGE - 102f, Main.speedBoostRechargeTimer, 0.5f);

        // Unlocks Ore's worker module, hires one worker onto Ore and switches the job's mode, so
        // it produces on its own while the app is away.
        game.Type("JobModuleUnlock Item1");
        game.Type("ItemAdd Worker 1");
        game.Wait(0.1f);
        game.Tap(ORE, "JobPanelView.IncrementWorkers", ORE + "/workersContainer/workersModule/addWorkerButton");
        game.Tap(ORE, "JobPanelView.SwitchMode");
        game.Wait(0.1f);
        game.Type("ItemAdd Item1 -20");
        // The boost has 10 s left and the absence lasts 20 s. At half a unit per second this gives
        // 0.5 × (10 × 1.63 + 10 × 1.13) = 13.8 Item1.
        Main.speedBoostTimer = 10f;
        Host.Pause(true);
        main.pausedDateTime = main.pausedDateTime.AddSeconds(-20);
        Host.Pause(false);
        // A boost that ends while the app is away keeps its multiplier for its share: one worker at half speed.
        Assert.Equal(0.5f * (10f * 1.63f + 10f * 1.13f), main.resourceCollection[ResourceType.Item1], 0.1f);

        // With the boost ended but the recharge still running, a trigger fails until a full
        // recharge period has passed away from the app.
        Main.speedBoostTimer = 0f;
        Assert.False(main.TriggerTimeAcceleration());
        Host.Pause(true);
        main.pausedDateTime = main.pausedDateTime.AddSeconds(-Main.SPEED_BOOST_RECHARGE);
        Host.Pause(false);
        Assert.True(Main.IsSpeedBoostReady());
        Assert.True(main.TriggerTimeAcceleration());
    }

    [Fact]
    public void SettingsMuteAndDarkenAreRememberedCreditsListAndFullResetStartsAfresh()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        OpenSettings(game);
        SettingsPopupView popup = main.settingsButton.settingsPopup;
        Assert.True(popup.gameObject.activeInHierarchy);

        // Tapping the audio and dark mode toggles sets the volume to 0 and flips both button
        // labels.
        game.Tap(TOGGLES + "AudioToggleSection/buttonView", "AbstractButtonView.OnClick");
        game.Tap(TOGGLES + "DarkModeToggleSection/buttonView", "AbstractButtonView.OnClick");
        game.Wait(0.1f);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("TURN ON", Label("AudioToggleSection"));
        Assert.Equal("TURN OFF", Label("DarkModeToggleSection"));
        AssertColours(main, new DarkModeUIColor());
        Assert.False(main.jobPanelDict[ResourceType.Item1].jobAdView.gameObject.activeSelf);

        // The credits view swaps the header and lists its sections by object name in this order;
        // going back restores the settings header.
        game.Tap(TOGGLES + "CreditsToggleSection/buttonView", "AbstractButtonView.OnClick");
        Assert.Equal("CREDITS", popup.headerText.text);
        Assert.Equal(new[] { "Game Direction", "Development", "Game Design", "Writing", "Additional Thanks", "Inspiration" },
            popup.creditsView.sectionsContainer.Cast<Transform>().Select(t => t.name));
        game.Tap("Main/popupPortal/settingsPopup", "SettingsPopupView.OnGoBack");
        Assert.Equal("SETTINGS", popup.headerText.text);

        // Mute and dark mode must survive a restart, in both the state and the labels.
        main = game.Restart();
        Assert.True(main.isDarkMode);
        Assert.True(Main.audioMuted);
        AssertColours(main, new DarkModeUIColor());
        OpenSettings(game);
        Assert.Equal("TURN OFF", Label("DarkModeToggleSection"));
        Assert.Equal("TURN ON", Label("AudioToggleSection"));
        // The console toggle turns dark mode off again, putting back the default colours.
        game.Type("ToggleDarkMode");
        AssertColours(main, new DefaultUIColor());

        // One prestige with Item3 gives a 1.05 effect. Item1 is then saved so the full reset has
        // progress to erase.
        game.Type("ItemAdd Item3 1");
        game.Type("AttemptPrestige");
        main = game.WaitForStartup();
        game.Type("ItemAdd Item1 5");
        main.SaveState();
        Assert.Equal(1.05f, main.GetPrestigeEffect(), 4);
        OpenSettings(game);
        // The reset button asks twice with changing labels before the third tap acts.
        foreach (string label in new[] { "YOU SURE?", "SUPER SURE?" })
        {
            game.Tap(TOGGLES + "ResetProgressToggleSection/buttonView", "AbstractButtonView.OnClick");
            Assert.Equal(label, Label("ResetProgressToggleSection"));
            game.Wait(0.3f);
        }
        game.Tap(TOGGLES + "ResetProgressToggleSection/buttonView", "AbstractButtonView.OnClick");
        // A full reset, unlike a prestige, clears resources, the prestige effect, the saved
        // prestige count and the prestige job's unlock.
        main = game.WaitForStartup();
        Assert.Equal(0f, main.resourceCollection[ResourceType.Item1]);
        Assert.Equal(1f, main.GetPrestigeEffect());
        Assert.Equal(0, PlayerPrefs.GetInt(Main.PRESTIGE_TOTAL_PREF_KEY));
        Assert.False(main.jobPanelDict[ResourceType.Prestige].job.unlocked);
    }

    [Fact]
    public void EveryConsoleCommandOfMainRunsFromATypedLine()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        // Both console streams are captured so command output and errors can be checked, then
        // restored in finally.
        TextWriter stdout = Console.Out, stderr = Console.Error;
        var output = new StringWriter();
        var errors = new StringWriter();
        Console.SetOut(output);
        Console.SetError(errors);
        try
        {
            // Clears both buffers before each line. With null, it checks only that the line was
            // not rejected as unknown, badly argued or of the wrong arity; with a string, that the
            // error output starts with it. Returns the trimmed standard output.
            string Type(string line, string error = "")
            {
                output.GetStringBuilder().Clear();
                errors.GetStringBuilder().Clear();
                game.Type(line);
                if (error == null) Assert.DoesNotMatch("Unknown command|Bad argument|Wrong number", errors.ToString());
                else Assert.StartsWith(error, errors.ToString());
                return output.ToString().Trim();
            }

            string help = Type("help");
            // Every Main method marked as a command handler must have a help line that starts with
            // its name and a space.
            foreach (var method in typeof(Main).GetMethods().Where(m => m.IsDefined(typeof(Opencoding.CommandHandlerSystem.CommandHandlerAttribute), false)))
                Assert.Contains(help.Split('\n'), line => line.StartsWith(method.Name + " "));
            Assert.Contains("TestSound <string name> [float pitchVar = 0] [float volume = 1] - Test Sound", help);

            Type("Notify \"hello there\"");
            game.Wait(0.5f);
            Assert.Equal("hello there", main.notificationPanelView.notificationText.text);
            // The item name is accepted in lower case, and the reply names the item in its
            // declared case.
            Assert.Equal("Granted 2.5 of Item1", Type("ItemAdd item1 2.5"));
            // A bad value, an unknown item, too few or too many arguments, and an unknown command
            // each give their own error; none of them changes Item1.
            Type("ItemAdd Item1 abc", "Error: Bad argument 'abc' for parameter quantity of ItemAdd");
            Type("ItemAdd Item9 1", "Error: Bad argument 'Item9' for parameter item of ItemAdd");
            Type("ItemAdd Item1", "Error: Wrong number of arguments for ItemAdd");
            Type("ItemAdd Item1 1 2", "Error: Wrong number of arguments for ItemAdd");
            Type("AddItem RP 100", "Error: Unknown command 'AddItem'");
            Assert.Equal(2.5f, resources[ResourceType.Item1]);
            // The cap rises by exactly the typed amount.
            float cap = resources.GetResourceCap(ResourceType.Item1);
            Type("ItemIncreaseCap Item1 50");
            Assert.Equal(cap + 50, resources.GetResourceCap(ResourceType.Item1));
            Type("SetGlobalSpeed 2.5");
            Assert.Equal(2.5f, main.runtimeSpeedModifier);
            Type("SetGlobalSpeed 1");
            // A fresh game reports total and active time as HH:MM:SS, still under a minute.
            Assert.Matches(@"^00:00:\d\d$", Type("PlayerTotalTime"));
            Assert.Matches(@"^00:00:\d\d$", Type("PlayerActiveTime"));
            Assert.Equal(Main.userId, Type("DisplayUserId"));
            Assert.Equal("1.0.0", Type("DisplayGameVersion"));
            Assert.Equal("Item1", Type("JobFindReference Ore"));
            Type("TestSound ClickSound 0 0.5");
            // With pitch variation 0 the sound plays at pitch 1 and at the typed volume.
            Assert.Contains(Host.FindAll<AudioSource>(), a => a.name == "ClickSound" && a.volume == 0.5f && a.pitch == 1f);
            Type("TestSound ClickSound");
            Type("JobUnlock Worker");
            Assert.True(main.jobPanelDict[ResourceType.Worker].job.unlocked);
            Type("UIUnlock NavMenu");
            Assert.True(main.navMenu.gameObject.activeSelf);
            Assert.Equal("True", Type("ToggleDarkMode"));
            Assert.True(main.isDarkMode);
            Main.totalLifetimePrestiges = 2;
            // Two prestiges give 1 + 2 × 0.05 = 1.1; clearing brings the effect back to 1.
            Assert.Equal("1.1", Type("ShowPrestigeEffect"));
            Type("ClearPrestigeEffect");
            Assert.Equal("1", Type("ShowPrestigeEffect"));
            Assert.Equal("Showing SCP ad. Is Ready?" + Environment.NewLine + "Ad is not ready.", Type("ShowSCPAd"));
            // These lines are checked only for being accepted, not for their effect.
            foreach (string line in new[] { "UIUnlock BattleTabs", "BattleStageUnlock Caves", "SkillStoreUnlock Armory", "JobModuleReveal Item1",
                "JobModuleUnlock Item1", "JobUpgradeSetLevel Item1 1 2", "SkillAdd Strike", "ToggleBattlePause", "SkipCombat", "WinCombat", "ResetCombat" })
                Type(line, null);
            // A prestige keeps the same Main object in the scene.
            Type("AttemptPrestige");
            Assert.Same(main, game.Main);
            Type("SaveState");
            // SaveState writes its file under the runner's persistent data folder.
            Assert.True(File.Exists(Path.Combine(game.dataPath, "GameSave.bin")));
            // Runs last, because it wipes progress; after the streams are restored, the game must
            // come back up with Item1 at 0 and Worker locked.
            Type("ResetGame", null);
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
        main = game.WaitForStartup();
        Assert.Equal(0f, main.resourceCollection[ResourceType.Item1]);
        Assert.False(main.jobPanelDict[ResourceType.Worker].job.unlocked);
    }

    [Fact]
    public void AfterStartupEachPlayerActionReachesTheAnalyticsServices()
    {
        // Clears the recorded analytics first, so the counts below see only this test's events.
        Analytics.RecordedEvents.Clear();
        Adjust.TrackedEvents.Clear();
        using var game = new GameRunner();
        Main main = game.Start();
        Main.analog.Enabled = true;

        game.Type("JobModuleReveal Item1");
        game.Type("JobModuleUnlock Item1");
        game.Type("ItemAdd Item1 20");
        game.Tap(ORE, "JobPanelView.ToggleDetails");
        game.Wait(0.1f);
        // Buying Ore's capacity upgrade with the added Item1 is the action behind the upgrade
        // purchase event.
        game.Tap(ORE + "/details/upgradeOptions/upgradeRowsContainer/Item Capacity", "JobUpgradeRow.OnClick");
        game.Type("JobUnlock Ad");
        game.Tap("Main/tabsView/Tab8", "ProductionTabView.SwitchToTab");
        game.Wait(0.1f);
        // Tapping the ad queues both a request and a response event.
        game.Tap(AD_BUTTON, "JobAdSignalButton.OnClick");
        Assert.Contains(main.analogController.Queued, e => e is AdRequest);
        Assert.Contains(main.analogController.Queued, e => e is AdResponse);

        game.Type("UIUnlock NavMenu");
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "1");
        game.Wait(0.5f);
        // Each attempt is funded with 10 RP; across these attempts only one event reaches the
        // Adjust recorder.
        foreach (string topic in new[] { "Basics", "Basics", "Basics", "Upgrades", "Upgrades", "Upgrades", "Combat" })
        {
            game.Type("ItemAdd RP 10");
            game.Tap("Main/researchPage/scrollContentContainer/" + topic, "ResearchItemView.AttemptResearch");
            game.Wait(0.5f);
        }
        Assert.Single(Adjust.TrackedEvents);

        game.Type("UIUnlock BattleTabs");
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "3");
        game.Type("ItemAdd Item4 5");
        game.Type("ItemAdd Item6 5");
        game.Wait(0.5f);
        // Starts a Meadow battle with the added items, wins it by command, then buys an Armory
        // entry from the equipment store.
        game.Tap("Main/combatPage/combatViewController/battleStagesView/stagesContainer/Meadow/StartButton", "BattleStageStartButton.OnClick");
        game.Wait(2f);
        game.Type("WinCombat");
        game.Wait(3f);
        game.Tap("Main/battleTabsView/Equipment", "BattleTabView.SwitchToTab");
        game.Wait(0.5f);
        game.Tap("Main/combatPage/equipmentViewController/storeView/itemsContainer/Armory/StoreItemButton", "BattleEquipmentStoreItemButton.OnClick");
        // Exactly four distinct event names, compared in sorted order, each tagged with the
        // player's user id.
        Assert.Equal(new[] { "combat", "job_upgrade_purchase", "research_purchase", "skill_store_purchase" },
            Analytics.RecordedEvents.Select(e => e.name).Distinct().OrderBy(n => n));
        Assert.All(Analytics.RecordedEvents, e => Assert.Equal(Main.userId, e.userId));
        // The combat event's battle stats text begins with the player's max health, then max
        // shield.
        Assert.StartsWith(main.player.MaxHealth + ", " + main.player.MaxShield + ", ",
            (string) Analytics.RecordedEvents.First(e => e.name == "combat").data["battle_stats"]);
        Assert.Contains(main.analogController.Queued, e => e is GenericEvent);

        int recorded = Analytics.RecordedEvents.Count;
        main = game.Restart();
        // A restart records no new analytics events and no second Adjust event.
        Assert.Equal(recorded, Analytics.RecordedEvents.Count);
        Assert.Single(Adjust.TrackedEvents);

        game.Type("ItemAdd Item3 1");
        game.Type("AttemptPrestige");
        // A prestige records prestige and then reset_progress, with prestige level 1.
        Assert.Equal(new[] { "prestige", "reset_progress" }, Analytics.RecordedEvents.Skip(recorded).Select(e => e.name));
        Assert.Equal(1, Analytics.RecordedEvents[recorded].data["prestige_level"]);
    }

    [Fact]
    public void ExternalSoundSendsNoteOnThenNoteOffToTheOscClient()
    {
        // Port 0 lets the system pick a free loopback port. The 5 s timeout makes Receive fail
        // instead of hanging if no packet comes.
        using var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        listener.Client.ReceiveTimeout = 5000;
        // Set before the runner starts, so the game sends OSC packets to this listener.
        Environment.SetEnvironmentVariable("OSC_PORT", ((IPEndPoint)listener.Client.LocalEndPoint).Port.ToString());
        try
        {
            using var game = new GameRunner();
            game.Start();
            Main.TriggerExternalSound(3);
        }
        finally
        {
            // Cleared even on failure, so later tests start with no OSC port.
            Environment.SetEnvironmentVariable("OSC_PORT", null);
        }

        IPEndPoint from = null;
        // Packets sent while the game ran are read back in order. The two messages differ only in
        // the fifth argument: 1, then 0.
        Assert.Equal(new object[] { "note/", 60, 127, 0, 0, 1, 0, 0, 0, 0 }, Osc(listener.Receive(ref from)));
        Assert.Equal(new object[] { "note/", 60, 127, 0, 0, 0, 0, 0, 0, 0 }, Osc(listener.Receive(ref from)));
    }

    // An OSC message of int arguments: its address, then the arguments.
    private static object[] Osc(byte[] packet)
    {
        // Read offset into the packet, advanced by Padded and by each integer read.
        int at = 0;
        // Reads a null-terminated ASCII string and moves to the next multiple of 4 past its
        // terminator; "note/" ends at 5, so reading continues at 8.
        string Padded()
        {
            int end = Array.IndexOf(packet, (byte)0, at);
            string text = Encoding.ASCII.GetString(packet, at, end - at);
            at = (end / 4 + 1) * 4;
            return text;
        }
        var values = new List<object> { Padded() };
        // The type tag string begins with a comma, which is skipped; every remaining tag must be
        // an int.
        foreach (char tag in Padded().Substring(1))
        {
            Assert.Equal('i', tag);
            // Each argument is a 32-bit big-endian integer.
            values.Add(packet[at] << 24 | packet[at + 1] << 16 | packet[at + 2] << 8 | packet[at + 3]);
            at += 4;
        }
        // The whole packet must have been consumed, with nothing left over.
        Assert.Equal(packet.Length, at);
        return values.ToArray();
    }

    /// <summary>
    /// Unlocks the nav menu, moves to page 1 and opens the settings popup.
    /// </summary>
    private static void OpenSettings(GameRunner game)
    {
        game.Type("UIUnlock NavMenu");
        game.Tap("Main/navMenu", "NavMenuView.OnClick", "1");
        game.Wait(0.5f);
        game.Tap(SETTINGS, "SettingsButtonView.OnClick");
    }

    /// <summary>
    /// A section's label is the first text graphic of its button.
    /// </summary>
    private static string Label(string section) =>
        Host.Find(TOGGLES + section).GetComponent<SettingsToggleSectionView>().buttonView.textGraphics[0].text;

    /// <summary>
    /// Checks the main, research and settings backgrounds, the log text colour, every job panel
    /// background and the notification background against one colour scheme.
    /// </summary>
    private static void AssertColours(Main main, UIColor colours)
    {
        Assert.Equal(colours.MainBGColor, main.mainBackground.color);
        Assert.Equal(colours.MainBGColor, main.researchController.backgroundImage.color);
        Assert.Equal(colours.MainBGColor, main.settingsButton.settingsPopup.bgImage.color);
        Assert.Equal(colours.LogTextColor, main.logView.logMessageColor);
        Assert.All(main.jobPanelDict.Values, panel => Assert.Equal(colours.JobBGColor, panel.mainBackgroundImage.color));
        Assert.Equal(colours.NotificationBGColor, main.notificationPanelView.bgImage.color);
    }
}
