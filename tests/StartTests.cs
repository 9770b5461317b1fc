/*
 * Checks startup, saving and loading, time spent away, and the debug console through GameRunner.
 * The tests cover the title scene leading to Main, quitting and restarting with a save, and paused
 * or quit time that is credited on resume or on the next start. ResourceQuantities takes a
 * snapshot of every resource type in enum order, so whole states can be compared exactly before
 * and after.
 */
using System;
using System.IO;
using System.Linq;
using Game.Battle;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    private const string ORE = "Main/productionPage/Ore";

    [Fact]
    public void TitleLoadsMainWhichStartsWithAPanelPerJobAndSaves()
    {
        using var game = new GameRunner();
        SceneManager.LoadScene(0);
        // After 11 s the title scene is still showing on its own.
        game.Wait(11f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);

        Main main = game.WaitForStartup();

        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.True(Time.time >= 12f);
        // There is one job panel for each JobData asset. Each panel rewards the resource it is
        // keyed by and sits under either the production or the research page.
        int jobData = UnityEngine.Resources.FindObjectsOfTypeAll(typeof(JobData)).Length;
        Assert.Equal(jobData, main.jobPanelDict.Count);
        foreach (var pair in main.jobPanelDict)
        {
            Assert.Equal(pair.Key, pair.Value.job.reward.Resource);
            Assert.Contains(pair.Value.transform.parent.gameObject, new[] { main.productionPage, main.researchPage });
        }
        Assert.False(string.IsNullOrEmpty(Main.userId));
        // No save file exists until the save interval has passed. After that, both the save and
        // its backup are written.
        Assert.False(File.Exists(Path.Combine(game.dataPath, "GameSave.bin")));

        game.Tap(ORE, "JobPanelView.ManualJobStart");
        game.Wait(2f);
        Assert.True(main.resourceCollection[ResourceType.Item1] >= 1f);

        game.Wait(Main.SAVE_GAME_INTERVAL);
        Assert.True(File.Exists(Path.Combine(game.dataPath, "GameSave.bin")));
        Assert.True(File.Exists(Path.Combine(game.dataPath, "BackupGameSave.bin")));
    }

    [Fact]
    public void TwoTapsSkipTheTitle()
    {
        using var game = new GameRunner();
        SceneManager.LoadScene(0);
        game.Wait(1f);
        // Two taps move on to Loading within 0.1 s instead of waiting out the title.
        game.Tap("Title", "Title.OnClick");
        game.Tap("Title", "Title.OnClick");
        game.Wait(0.1f);

        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuitAndRestartRestoresResourcesJobsResearchAndPlayer()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        string userId = Main.userId;
        game.Type("ItemAdd Item1 7");
        game.Type("ItemAdd RP 10");
        game.Type("JobUnlock Worker");
        game.Type("SkillAdd Strike");
        // The snapshot is taken after research is bought, so the RP spent on it is part of what
        // the restart must restore.
        ResearchTopic topic = main.researchController.researchItems.Select(i => i.researchTopic).First(t => t.unlocked);
        main.AttemptResearch(topic);
        Assert.True(topic.currentTier > 0);
        float[] resources = ResourceQuantities(main);
        int tier = topic.currentTier;

        main = game.Restart();

        Assert.Equal(userId, Main.userId);
        Assert.Equal(resources, ResourceQuantities(main));
        Assert.True(main.jobPanelDict[ResourceType.Worker].job.unlocked);
        Assert.Equal(tier, main.researchController.researchItems.Select(i => i.researchTopic).First(t => t.name == topic.name).currentTier);
        Assert.Contains(main.player.AllSkills, s => s.SkillName == "Strike");
    }

    [Fact]
    public void TimeAwayIsReplayedOnResumeAndOnTheNextStart()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        game.Type("ItemAdd Worker 1");
        game.Type("JobModuleUnlock Item1");
        game.Tap(ORE, "JobPanelView.IncrementWorkers", ORE + "/workersContainer/workersModule/addWorkerButton");
        game.Tap(ORE, "JobPanelView.SwitchMode");
        Assert.Equal(1f, main.jobPanelDict[ResourceType.Item1].job.Workers);
        float ore = main.resourceCollection[ResourceType.Item1];

        // Pausing writes the save, and no ore accrues while the game is paused.
        game.Type("pause");
        Assert.True(File.Exists(Path.Combine(game.dataPath, "GameSave.bin")));
        game.Wait(10f);
        Assert.Equal(ore, main.resourceCollection[ResourceType.Item1]);
        game.Type("resume");
        // Resuming credits the 10 s spent away: at least 4.5 ore from the single worker.
        Assert.True(main.resourceCollection[ResourceType.Item1] >= ore + 4.5f, "ore " + ore + " -> " + main.resourceCollection[ResourceType.Item1]);
        Assert.True(main.playerTotalTime >= 10);
        ore = main.resourceCollection[ResourceType.Item1];
        game.Quit();

        MainSaveState save = SaveManager.LoadFromDisk();
        // The saved pause time is moved 20 s earlier, so the next start credits at least 20 s
        // away, which is at least 9 more ore.
        save.pausedDateTime = save.pausedDateTime.AddSeconds(-20);
        SaveManager.SaveToDisk(save);
        main = game.Restart();

        Assert.True(main.resourceCollection[ResourceType.Item1] >= ore + 9f, "ore " + ore + " -> " + main.resourceCollection[ResourceType.Item1]);
        Assert.True(main.playerTotalTime >= 20);
    }

    [Fact]
    public void ATypedCommandReachesMainAndAMistypedOneChangesNothing()
    {
        using var game = new GameRunner();
        Main main = game.Start();

        game.Type("ItemAdd Item1 5");
        Assert.Equal(5f, main.resourceCollection[ResourceType.Item1]);

        float[] resources = ResourceQuantities(main);
        // A misspelled command, a misspelled resource and a number that does not parse all leave
        // every resource unchanged.
        game.Type("ItemAd Item1 5");
        game.Type("ItemAdd Itme1 5");
        game.Type("ItemAdd Item1 five");
        game.Tap("Main/popupPortal", "PopupPortal.SetActivePopup", "Main");
        Assert.Equal(resources, ResourceQuantities(main));
    }

    private static float[] ResourceQuantities(Main main) =>
        Enum.GetValues<ResourceType>().Select(r => main.resourceCollection[r]).ToArray();
}
