/*
 * Checks the production loop in two ways. The scene tests drive a running game through GameRunner:
 * they tap object paths by handler name, type console commands such as ItemAdd, JobModuleReveal
 * and JobUnlock, advance time with Wait, and then read state from Main's job panels, labels and
 * resource collection. The direct tests build a ResourceCollection and Job through the Resources
 * and NewJob helpers and call their methods with no scene. The tests that set the static
 * Main.assignedWorkers put it back to zero in a finally block, so a failed assertion does not
 * carry assigned workers into other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProductionTests
{
    private const string ORE = "Main/productionPage/Ore";
    private const string METAL = "Main/productionPage/Metal";
    private const string GEAR = "Main/productionPage/Gear";
    /// <summary>
    /// The trailing slash lets a row's object name be appended directly, as Upgrade and the upgrade
    /// test do.
    /// </summary>
    private const string ROWS = ORE + "/details/upgradeOptions/upgradeRowsContainer/";
    /// <summary>
    /// One frame at 30 frames per second (about 0.0333 s). It is used wherever a test must step
    /// finely, such as polling for the boost window one frame at a time.
    /// </summary>
    private const float FRAME = 1f / 30;

    [Fact]
    public void ManualJobTakesItsInputsDeliversAfterItsTimeAndSaysWhyItCannotStart()
    {
        // The using declaration disposes the runner when the test ends, whichever assertion fails.
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        // The Item1 panel is the one the ORE path reaches, since tapping ORE's job button starts
        // ore.job. Likewise Item2 is the METAL panel.
        JobPanelView ore = main.jobPanelDict[ResourceType.Item1];
        JobPanelView metal = main.jobPanelDict[ResourceType.Item2];

        game.Tap(ORE + "/jobButton", "JobButtonView.OnClick");
        // After 0.5 s the run is still in progress with nothing delivered. After a further 0.6 s
        // it has finished with one ore, so a manual ore run lasts between 0.5 and 1.1 s.
        game.Wait(0.5f);
        Assert.True(ore.job.jobStarted);
        Assert.Equal(0f, resources[ResourceType.Item1]);
        game.Wait(0.6f);
        Assert.False(ore.job.jobStarted);
        Assert.Equal(1f, resources[ResourceType.Item1]);

        // Only one ore is held here. The attempt is refused, shows the insufficient-materials text
        // and takes nothing, which is why ore stays at 1.
        game.Tap(METAL + "/jobButton", "JobButtonView.OnClick");
        game.Wait(0.1f);
        Assert.False(metal.job.jobStarted);
        Assert.Equal(1f, resources[ResourceType.Item1]);
        Assert.Equal("INSUFFICIENT MATERIALS - EXPAND PANEL TO VIEW REQUIREMENTS", metal.detailsArrowView.errorText.text);
        Assert.True(metal.detailsArrowView.errorText.gameObject.activeSelf);

        // This raises ore from 1 to 4. The accepted start then leaves 2, so a manual metal run
        // takes 2 ore up front, before its time elapses.
        game.Type("ItemAdd Item1 3");
        game.Wait(0.1f);
        game.Tap(METAL + "/jobButton", "JobButtonView.OnClick");
        game.Wait(0.1f);
        Assert.True(metal.job.jobStarted);
        Assert.Equal(2f, resources[ResourceType.Item1]);
        // Within 2 s the run delivers one metal, and the earlier error text is hidden again.
        game.Wait(2f);
        Assert.Equal(1f, resources[ResourceType.Item2]);
        Assert.False(metal.detailsArrowView.errorText.gameObject.activeSelf);

        // Adding 100 of each fills both to their caps; ore reads 20, so its cap is 20. With metal
        // full, the start is refused before any ore is taken, and the cap message replaces the
        // materials message.
        game.Type("ItemAdd Item1 100");
        game.Type("ItemAdd Item2 100");
        game.Wait(0.1f);
        Assert.Equal(20f, resources[ResourceType.Item1]);
        game.Tap(METAL + "/jobButton", "JobButtonView.OnClick");
        game.Wait(0.1f);
        Assert.False(metal.job.jobStarted);
        Assert.Equal(20f, resources[ResourceType.Item1]);
        Assert.Equal("ITEM CAP REACHED - JOB ATTEMPT FAILED", metal.detailsArrowView.errorText.text);
        Assert.True(metal.detailsArrowView.errorText.gameObject.activeSelf);
    }

    [Fact]
    public void ModulesUnlockForTheirCostAndRevealWhatTheyGate()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        JobPanelView ore = main.jobPanelDict[ResourceType.Item1];
        JobRestorationController restoration = ore.restorationController;
        const string unlock = ORE + "/restorationController";

        // Details begins broken behind a mask that shows its price, 5 ore.
        Assert.True(restoration.detailsBrokenMask.activeSelf);
        Assert.Equal("COST TO FIX: 5x ORE", restoration.detailsBrokenMaskCost.text);
        // With no ore, the unlock attempt on module index 0 (Details) fails, and toggling the
        // panel does not open the details.
        game.Tap(ORE, "JobPanelView.ToggleDetails");
        game.Tap(unlock, "JobRestorationController.AttemptUnlockModule", "0");
        Assert.False(ore.job.IsModuleUnlocked(JobUnlockModule.Details));
        Assert.False(ore.details.activeSelf);

        // Six ore covers the cost of 5, which leaves the 1 asserted below. After that the toggle
        // opens the details and the mask is gone.
        game.Type("ItemAdd Item1 6");
        game.Tap(unlock, "JobRestorationController.AttemptUnlockModule", "0");
        game.Tap(ORE, "JobPanelView.ToggleDetails");
        game.Wait(0.1f);
        Assert.True(ore.job.IsModuleUnlocked(JobUnlockModule.Details));
        Assert.Equal(1f, resources[ResourceType.Item1]);
        Assert.False(restoration.detailsBrokenMask.activeSelf);
        Assert.True(ore.details.activeSelf);

        // The workers container stays hidden until JobModuleReveal. Once it is revealed it is
        // still masked, priced at 2 metal.
        Assert.False(restoration.workersContainer.activeSelf);
        game.Type("JobModuleReveal Item1");
        game.Wait(0.1f);
        Assert.True(restoration.workersContainer.activeSelf);
        Assert.True(restoration.workersBrokenMask.activeSelf);
        Assert.Equal("2x Metal", restoration.workersBrokenMaskCost.text);
        // Index 1 is the Workers module. Without metal its unlock fails, and SwitchMode cannot
        // leave Manual while Workers is locked.
        game.Tap(unlock, "JobRestorationController.AttemptUnlockModule", "1");
        game.Tap(ORE, "JobPanelView.SwitchMode");
        Assert.False(ore.job.IsModuleUnlocked(JobUnlockModule.Workers));
        Assert.Equal(JobPanelMode.Manual, ore.job.mode);

        // Three metal less the cost of 2 leaves 1. Then SwitchMode reaches Automated and shows the
        // workers module.
        game.Type("ItemAdd Item2 3");
        game.Tap(unlock, "JobRestorationController.AttemptUnlockModule", "1");
        game.Wait(0.1f);
        Assert.True(ore.job.IsModuleUnlocked(JobUnlockModule.Workers));
        Assert.Equal(1f, resources[ResourceType.Item2]);
        Assert.False(restoration.workersBrokenMask.activeSelf);
        game.Tap(ORE, "JobPanelView.SwitchMode");
        Assert.Equal(JobPanelMode.Automated, ore.job.mode);
        Assert.True(ore.workersModule.activeSelf);
    }

    [Fact]
    public void WorkersMoveBetweenThePoolAndTheJobAndAutomationRunsOnItsInputs()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        JobPanelView metal = main.jobPanelDict[ResourceType.Item2];
        // Reveals metal's modules and puts 3 workers in the pool.
        game.Type("JobModuleReveal Item2");
        game.Type("ItemAdd Worker 3");

        // The job's worker cap is 2, so the third tap is refused: 2 go to the job and 1 stays
        // free. The pool label reads free/total and the job label reads assigned/cap.
        for (int i = 0; i < 3; i++) game.Tap(METAL, "JobPanelView.IncrementWorkers", METAL + "/workersContainer/workersModule/addWorkerButton");
        game.Wait(0.1f);
        Assert.Equal(2f, metal.job.Workers);
        Assert.Equal(1f, resources[ResourceType.Worker]);
        Assert.Equal("1/3", main.workerInventoryLabel.text);
        Assert.Equal("2/2", metal.workersQuantityLabel.text);
        Assert.Equal("CANNOT ASSIGN WORKER - JOB WORKER CAP REACHED", metal.detailsArrowView.errorText.text);

        // Removing one worker returns it to the pool: 2 of 3 are free and 1 of 2 is on the job.
        game.Tap(METAL, "JobPanelView.DecrementWorkers", METAL + "/workersContainer/workersModule/removeWorkerButton");
        game.Wait(0.1f);
        Assert.Equal(1f, metal.job.Workers);
        Assert.Equal("2/3", main.workerInventoryLabel.text);
        Assert.Equal("1/2", metal.workersQuantityLabel.text);

        // Two workers and automation with 6 ore. After 1 s, 0.75 metal is made and ore falls to
        // 4.5. The 1.5 ore used is 0.75 × 2, the same 2 ore per metal as a manual run.
        game.Tap(METAL, "JobPanelView.IncrementWorkers", METAL + "/workersContainer/workersModule/addWorkerButton");
        game.Tap(METAL, "JobPanelView.SwitchMode");
        game.Type("ItemAdd Item1 6");
        game.Wait(1f);
        Assert.Equal(0.75f, resources[ResourceType.Item2], 2);
        Assert.Equal(4.5f, resources[ResourceType.Item1], 2);
        Assert.Equal("0.75/s", metal.automationRateText.text);

        // At 1.5 ore per second, 4.5 ore lasts about 3 s, so after 4 s it is nearly gone. The next
        // second adds no metal, so automation stops without inputs.
        game.Wait(4f);
        float made = resources[ResourceType.Item2];
        Assert.True(resources[ResourceType.Item1] < 0.1f);
        game.Wait(1f);
        Assert.Equal(made, resources[ResourceType.Item2]);

        // Metal settles at 10, and ore stops falling in the following second. Automation takes no
        // inputs once its output cannot grow.
        game.Type("ItemAdd Item1 20");
        game.Wait(10f);
        float ore = resources[ResourceType.Item1];
        Assert.Equal(10f, resources[ResourceType.Item2]);
        game.Wait(1f);
        Assert.Equal(ore, resources[ResourceType.Item1]);

        // From two assigned workers, one SwitchMode and one DecrementWorkers leave none on the job
        // and all 3 in the pool. The remove button's Shake flag is read from its Animator.
        game.Tap(METAL, "JobPanelView.SwitchMode");
        game.Tap(METAL, "JobPanelView.DecrementWorkers", METAL + "/workersContainer/workersModule/removeWorkerButton");
        Assert.Equal(0f, metal.job.Workers);
        Assert.Equal(3f, resources[ResourceType.Worker]);
        Assert.True(Host.Find(METAL + "/workersContainer/workersModule/removeWorkerButton").GetComponent<Animator>().GetBool("Shake"));
    }

    [Fact]
    public void UpgradeRowsUnlockLevelUpToTheirMaxAndChangeTheJob()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        Job job = main.jobPanelDict[ResourceType.Item1].job;
        Job metal = main.jobPanelDict[ResourceType.Item2].job;
        // The row is found by name under the ORE panel's upgrade rows container.
        JobUpgradeRow itemCap = Host.Find(ROWS + "Item Capacity").GetComponent<JobUpgradeRow>();

        // The row stays hidden until the job's modules are revealed and the details are opened.
        Assert.False(itemCap.gameObject.activeSelf);
        game.Type("JobModuleReveal Item1");
        game.Tap(ORE, "JobPanelView.ToggleDetails");
        game.Wait(0.1f);
        Assert.True(itemCap.gameObject.activeSelf);
        Assert.Equal("2X Metal", itemCap.costText.text);
        Assert.Equal("UNLOCK", itemCap.buttonText.text);
        // There is no metal yet, so the unlock tap is refused.
        game.Tap(ROWS + "Item Capacity", "JobUpgradeRow.OnClick");
        Assert.False(job.IsUpgradeUnlocked(0));

        // Upgrade adds 10 metal before its tap, and unlocking takes 2, which leaves 8. The cost
        // text then switches to the level-up price in ore.
        Upgrade(game, "Item Capacity");
        Assert.True(job.IsUpgradeUnlocked(0));
        Assert.Equal(8f, resources[ResourceType.Item2]);
        Assert.Equal("5x Ore", itemCap.costText.text);
        // The cap starts at 20 and each level multiplies it by 1.5: 20→30→45→67.5. The fourth tap,
        // at the max level of 3, changes nothing, which is why Math.Min limits the expected level.
        float[] caps = { 30f, 45f, 67.5f, 67.5f };
        for (int level = 1; level <= 4; level++)
        {
            Upgrade(game, "Item Capacity");
            Assert.Equal(caps[level - 1], resources.GetResourceCap(ResourceType.Item1));
            Assert.Equal(Math.Min(level, 3), job.GetUpgradeViewModel(0).level);
        }
        Assert.Equal("LV 3/3", itemCap.levelText.text);
        Assert.Equal("MAX", itemCap.buttonText.text);

        // Two taps on a fresh row are the unlock and then one level. The level adds a log message
        // and queues a notification, which Notifications collects.
        Upgrade(game, "Production", 2);
        Assert.Equal(0.8f, job.GetProductionRate(), 4);
        Assert.Contains("The ore crew found a faster way to dig.", main.logController.logMessages);
        Assert.Contains("Ore production is faster!", Notifications(game, main));
        // Two more Production taps bring the log's message for the row's top level.
        Upgrade(game, "Production", 2);
        Assert.Contains("Digging speed is at its peak.", main.logController.logMessages);
        Upgrade(game, "Worker Capacity", 2);
        Assert.Equal(3f, job.GetWorkerCap());
        Upgrade(game, "Worker Efficiency", 2);
        Assert.Equal(0.6f, job.GetWorkerEfficiency(), 4);
        Upgrade(game, "Automation Speed", 2);
        Assert.Equal(0.625f, job.GetAutomationProductionModifier(), 4);
        Upgrade(game, "Production Volume", 2);
        Assert.Equal(2f, job.GetProductionOutput());
        Upgrade(game, "Boost Effect", 2);
        Assert.Equal(0.6f, job.GetBoostEffect(), 4);
        Upgrade(game, "Boost Size", 2);
        // Index 1 of the boost indicator is the value this row changes.
        Assert.Equal(0.25f, job.GetBoostIndicator()[1], 4);
        // "+ Max Level" on the ore panel raises metal's first upgrade row from a cap of 2 to 3. An
        // upgrade on one job can change another job's upgrade.
        Assert.Equal(2f, metal.GetUpgradeViewModel(0).cap);
        Upgrade(game, "+ Max Level", 2);
        Assert.Equal(3f, metal.GetUpgradeViewModel(0).cap);
        // After Job Speed the production rate reads 0.8, as it did after the first Production
        // level. The automation modifier doubles from 0.625 to 1.25.
        Upgrade(game, "Job Speed", 2);
        Assert.Equal(0.8f, job.GetProductionRate(), 4);
        Assert.Equal(1.25f, job.GetAutomationProductionModifier(), 4);
    }

    [Fact]
    public void BoostInsideTheWindowAddsTimeOrVolumeAndOutsideItIsSpent()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        JobPanelView ore = main.jobPanelDict[ResourceType.Item1];
        game.Type("JobModuleReveal Item1");
        game.Tap(ORE + "/jobButton", "JobButtonView.OnClick");
        // Once the modules are revealed, the boost indicator appears one frame after the run
        // starts.
        game.Wait(FRAME);
        Assert.True(ore.boostIndicator.gameObject.activeSelf);
        while (!ore.job.InBoostTarget()) game.Wait(FRAME);
        game.Wait(FRAME);
        Assert.Equal("Boost!", ore.jobButton.label.text);
        float progress = ore.job.GetProgress();
        // For ore, a boost inside the window adds 0.5 to progress at once and shows the boost
        // effect.
        game.Tap(ORE + "/jobButton", "JobButtonView.OnClick");
        Assert.Equal(progress + 0.5f, ore.job.GetProgress(), 4);
        Assert.True(ore.boostEffect.activeSelf);

        JobPanelView gear = main.jobPanelDict[ResourceType.Item3];
        // Unlocks and reveals the gear job and gives it metal, then waits a frame so the panel
        // reflects the new stock.
        game.Type("JobUnlock Item3");
        game.Type("JobModuleReveal Item3");
        game.Type("ItemAdd Item2 4");
        game.Wait(FRAME);
        game.Tap(GEAR + "/jobButton", "JobButtonView.OnClick");
        game.Wait(FRAME);
        // This second tap, one frame after the start, falls outside the window and uses up the
        // run's boost. So the tap inside the window leaves progress unchanged, and the run
        // delivers its normal single gear.
        game.Tap(GEAR + "/jobButton", "JobButtonView.OnClick");
        while (!gear.job.InBoostTarget()) game.Wait(FRAME);
        progress = gear.job.GetProgress();
        game.Tap(GEAR + "/jobButton", "JobButtonView.OnClick");
        Assert.Equal(progress, gear.job.GetProgress());
        game.Wait(3f);
        Assert.Equal(1f, resources[ResourceType.Item3]);

        // On a fresh run the boost is taken inside the window. Gear goes from 1 to 3, so this run
        // delivered 2: the gear boost adds volume, not time.
        game.Tap(GEAR + "/jobButton", "JobButtonView.OnClick");
        game.Wait(FRAME);
        while (!gear.job.InBoostTarget()) game.Wait(FRAME);
        game.Tap(GEAR + "/jobButton", "JobButtonView.OnClick");
        game.Wait(3f);
        Assert.Equal(3f, resources[ResourceType.Item3]);
    }

    [Fact]
    public void TabsShowTheirJobsAlertWhenProductionFallsAndPanelsExpandToTheJobsStats()
    {
        using var game = new GameRunner();
        Main main = game.Start();
        ResourceCollection resources = main.resourceCollection;
        // The tab bar starts hidden. After this setup and 0.1 s it is shown.
        Assert.False(main.tabsView.gameObject.activeSelf);
        game.Type("JobUnlock RP");
        game.Type("JobModuleReveal Item2");
        game.Type("ItemAdd Worker 1");
        game.Type("ItemAdd Item1 20");
        game.Tap(METAL, "JobPanelView.IncrementWorkers", METAL + "/workersContainer/workersModule/addWorkerButton");
        game.Tap(METAL, "JobPanelView.SwitchMode");
        game.Wait(0.1f);
        Assert.True(main.tabsView.gameObject.activeSelf);

        // Tab2 holds only the Research Point panel, and its full name comes from the reference
        // data. The inactive tab is tinted, with its green channel below 0.5, and the active tab
        // is plain white.
        game.Tap("Main/tabsView/Tab2", "ProductionTabView.SwitchToTab");
        game.Wait(0.2f);
        Assert.Equal(new[] { "Research Point" }, ActivePanels(main));
        Assert.Equal(ReferenceDataManager.GetTabData(ProductionTab.Tab2).fullName, main.tabsView.fullText.text);
        Image tab1 = Host.Find("Main/tabsView/Tab1").GetComponent<Image>();
        Image tab2 = Host.Find("Main/tabsView/Tab2").GetComponent<Image>();
        Assert.True(tab1.color.g < 0.5f);
        Assert.Equal(Color.white, tab2.color);

        game.Tap("Main/tabsView/Tab1", "ProductionTabView.SwitchToTab");
        game.Wait(0.1f);
        // ActivePanels sorts by name, so this checks set membership rather than layout order.
        Assert.Equal(new[] { "Metal", "Ore" }, ActivePanels(main));

        JobPanelView ore = main.jobPanelDict[ResourceType.Item1];
        JobPanelView metal = main.jobPanelDict[ResourceType.Item2];
        // These commands unlock both jobs' modules, so the details can open and the stats fill in.
        game.Type("JobModuleUnlock Item1");
        game.Type("JobModuleUnlock Item2");
        game.Tap(ORE, "JobPanelView.ToggleDetails");
        game.Wait(0.1f);
        Assert.True(ore.details.activeSelf);
        Dictionary<JobStatType, StatView> stats = ore.statsView.stats;
        Assert.Equal(ore.job.GetItemCap(resources).ToString(), stats[JobStatType.ItemCap].statValue.text);
        // The production time is shown as the base rate with an "s" suffix. Ore's worker cap reads
        // "???" while metal's shows a number.
        Assert.Equal(ore.job.GetBaseProductionRate() + "s", stats[JobStatType.ProductionTime].statValue.text);
        Assert.Equal(ore.job.GetProductionOutput().ToString(), stats[JobStatType.ProductionVolume].statValue.text);
        Assert.Equal("???", stats[JobStatType.WorkerCap].statValue.text);

        // Opening metal's details closes ore's, so only one panel stays expanded at a time.
        game.Tap(METAL, "JobPanelView.ToggleDetails");
        Assert.False(ore.details.activeSelf);
        Assert.True(metal.details.activeSelf);
        Assert.Equal(metal.job.GetWorkerCap().ToString(), metal.statsView.stats[JobStatType.WorkerCap].statValue.text);
    }

    [Fact]
    public void CanDoJobSaysWhetherAJobCanStart()
    {
        // Each registered type gets a base cap of 10.
        ResourceCollection resources = Resources(ResourceType.Item1, ResourceType.Item2, ResourceType.Worker);
        Job metal = NewJob(resources, ResourceType.Item2, new JobRequirement(ResourceType.Item1, 2));
        // This job's output type is also its required input: it turns out workers and needs one.
        Job hire = NewJob(resources, ResourceType.Worker, new JobRequirement(ResourceType.Worker, 1));

        // With no ore the attempt is InsufficientResources, and the per-requirement flag records
        // which input is missing.
        Assert.Equal(JobAttemptStatus.InsufficientResources, metal.CanDoJob(resources));
        Assert.False(metal.manualRequirementAvailable[metal.requirements[0]]);
        resources.UpdateResourceQuantity(ResourceType.Item1, 2);
        Assert.Equal(JobAttemptStatus.Available, metal.CanDoJob(resources));
        Assert.True(metal.manualRequirementAvailable[metal.requirements[0]]);
        // The flag is set directly to show that a running job reports AlreadyInProgress.
        metal.jobStarted = true;
        Assert.Equal(JobAttemptStatus.AlreadyInProgress, metal.CanDoJob(resources));
        // Ten metal fills its cap. AtCap then wins over AlreadyInProgress, and it still wins after
        // the ore is removed, so the cap check comes before both other checks.
        resources.UpdateResourceQuantity(ResourceType.Item2, 10);
        Assert.Equal(JobAttemptStatus.AtCap, metal.CanDoJob(resources));
        resources.UpdateResourceQuantity(ResourceType.Item1, -2);
        Assert.Equal(JobAttemptStatus.AtCap, metal.CanDoJob(resources));

        try
        {
            // Assigned workers count against the Worker cap of 10: with 1 assigned the job is
            // Available, with 10 it is AtCap.
            Main.assignedWorkers = 1;
            Assert.Equal(JobAttemptStatus.Available, hire.CanDoJob(resources));
            Main.assignedWorkers = 10;
            Assert.Equal(JobAttemptStatus.AtCap, hire.CanDoJob(resources));
        }
        finally
        {
            Main.assignedWorkers = 0;
        }
    }

    [Fact]
    public void AutomationTakesItsInputsPerSecondUpToTheInputCapAndStopsWithoutInputsWorkersOrRoom()
    {
        ResourceCollection resources = Resources(ResourceType.Item1, ResourceType.Item2);
        // Raises metal's cap from 10 to 100, as the full assertion near the end shows.
        resources.UpdateResourceCap(ResourceType.Item2, 90);
        Job metal = NewJob(resources, ResourceType.Item2, new JobRequirement(ResourceType.Item1, 2));
        metal.baseAutomationRate = 0.5f;
        metal.baseWorkerEfficiency = 0.5f;
        metal.mode = JobPanelMode.Automated;
        resources.UpdateResourceQuantity(ResourceType.Item1, 10);

        // Without workers the job cannot be automated, even with inputs and room.
        Assert.False(metal.CanAutomateJob(resources, 1f));
        metal.workers = 3;
        // With 3 workers, one second of automation here makes 1 metal for 2 ore.
        Assert.Equal(2f, metal.AutomationResourceRequirement(resources, 2));
        Assert.True(metal.DoJob(1f, resources, ResourceType.None, null, true));
        Assert.Equal(8f, resources[ResourceType.Item1], 4);
        Assert.Equal(1f, resources[ResourceType.Item2], 4);

        // A 100-second step is checked against what ore can hold. 8 ore is not enough, but 10 (the
        // cap) is. The step then takes 9.99 ore, leaving 0.01, and makes 9.99 / 2 = 4.995 metal,
        // so the total is 1 + 4.995 = 5.995.
        Assert.False(metal.CanAutomateJob(resources, 100f));
        resources.UpdateResourceQuantity(ResourceType.Item1, 2);
        Assert.True(metal.CanAutomateJob(resources, 100f));
        Assert.True(metal.DoJob(100f, resources, ResourceType.None, null, true));
        Assert.Equal(0.01f, resources[ResourceType.Item1], 4);
        Assert.Equal(5.995f, resources[ResourceType.Item2], 4);

        // 1.01 ore cannot cover the 2 a second needs. DoJob returns false, clears the
        // requirement's flag and makes no metal.
        resources.UpdateResourceQuantity(ResourceType.Item1, 1);
        Assert.False(metal.HasSufficientResource(1f, resources, metal.requirements[0]));
        Assert.False(metal.DoJob(1f, resources, ResourceType.None, null, true));
        Assert.False(metal.automationRequirementAvailable[metal.requirements[0]]);
        Assert.Equal(5.995f, resources[ResourceType.Item2], 4);

        // Ore clamps back to 10, and metal goes to 5.995 + 93.5 = 99.495. The next second still
        // takes 2 ore but stops metal at its cap of 100. The following call at the cap is refused
        // and takes no ore.
        resources.UpdateResourceQuantity(ResourceType.Item1, 10);
        resources.UpdateResourceQuantity(ResourceType.Item2, 93.5f);
        Assert.True(metal.DoJob(1f, resources, ResourceType.None, null, true));
        Assert.Equal(8f, resources[ResourceType.Item1], 4);
        Assert.Equal(100f, resources[ResourceType.Item2], 4);
        Assert.False(metal.DoJob(1f, resources, ResourceType.None, null, true));
        Assert.Equal(8f, resources[ResourceType.Item1], 4);
    }

    [Fact]
    public void JobUpgradesCostAndChangeByTheirCurvesUpToTheirMaxLevel()
    {
        ResourceCollection resources = Resources(ResourceType.Item1, ResourceType.Item2);
        var jobs = new Dictionary<ResourceType, Job>();
        // For these helper rows the first level-up costs 8 × cost. Production halves its value
        // each level, and the other types keep a growth of 1.
        Job metal = NewJob(resources, ResourceType.Item2, jobs, new[] { UpgradeData(JobUpgradeType.Production, 2, 1f, 1f, 0f) });
        JobUpgradeData capUpgrade = UpgradeData(JobUpgradeType.CapUpgrade, 2, 1f, 3f, 1f);
        capUpgrade.targetJob = ResourceType.Item2;
        // Ore gets three upgrades: an item cap starting at 20 that rises 5 per level, a cap raise
        // aimed at metal, and a disabled Production row.
        Job ore = NewJob(resources, ResourceType.Item1, jobs, new[] { UpgradeData(JobUpgradeType.ItemCap, 2, 1f, 20f, 5f), capUpgrade, UpgradeData(JobUpgradeType.Production, 1, 1f, 1f, 0f, disabled: true) });
        // Both jobs hold this same dictionary. It is filled after they are built, so ore's cap
        // upgrade can reach metal.
        jobs.Add(ResourceType.Item1, ore);
        jobs.Add(ResourceType.Item2, metal);

        Assert.False(ore.CanUnlockUpgrade(0, resources));
        // Unlocking costs 2 metal, so 3 leaves 1.
        resources.UpdateResourceQuantity(ResourceType.Item2, 3);
        ore.UnlockUpgrade(0, resources);
        Assert.True(ore.IsUpgradeUnlocked(0));
        Assert.Equal(1f, resources[ResourceType.Item2]);

        // Without ore the level-up is refused and the level stays 0.
        Assert.False(ore.CanLevelUpUpgrade(0, resources));
        ore.LevelUpUpgrade(0, resources);
        Assert.Equal(0f, ore.GetUpgradeViewModel(0).level);
        resources.UpdateResourceQuantity(ResourceType.Item1, 10);
        // The first level costs 8 ore (10 → 2). The next price is 8 × 1.5 = 12.
        ore.LevelUpUpgrade(0, resources);
        Assert.Equal(2f, resources[ResourceType.Item1]);
        Assert.Equal(25f, resources.GetResourceCap(ResourceType.Item1));
        Assert.Equal(25f, ore.GetItemCapBoost());
        Assert.Equal("12x Ore", ore.GetUpgradeViewModel(0).cost);

        Assert.Equal(1f, metal.GetProductionRate());
        // At a growth of 0.5, level 1 halves the rate from 1 to 0.5. The row's cap equals its base
        // max level of 2.
        metal.SetUpgradeLevel(0, 1);
        Assert.Equal(0.5f, metal.GetProductionRate());
        Assert.Equal(2f, metal.GetUpgradeViewModel(0).cap);
        metal.SetUpgradeLevel(0, 2);
        Assert.True(metal.GetUpgradeViewModel(0).atMax);

        // The unlock at 2 and the first level at 8 spend all 10 metal. Metal's row cap then goes
        // from 2 to 4, so level 2 is no longer the max.
        resources.UpdateResourceQuantity(ResourceType.Item2, 10);
        ore.UnlockUpgrade(1, resources);
        ore.LevelUpUpgrade(1, resources);
        Assert.Equal(0f, resources[ResourceType.Item2]);
        Assert.Equal(4f, metal.GetUpgradeViewModel(0).cap);
        Assert.False(metal.GetUpgradeViewModel(0).atMax);

        // A disabled upgrade is reported as disabled and leaves the production rate at 1.
        Assert.True(ore.GetUpgradeViewModel(2).disabled);
        Assert.Equal(1f, ore.GetProductionRate());
    }

    [Fact]
    public void ResourceCollectionHoldsQuantitiesWithinTheirCapsAndCountsWhatWasEverGained()
    {
        var resources = new ResourceCollection();
        // Changing a type that was never registered throws, and registering a type twice throws
        // too.
        Assert.Throws<ArgumentException>(() => resources.UpdateResourceQuantity(ResourceType.Item1, 1));
        resources.SetBaseResourceCap(ResourceType.Item1, 10);
        Assert.Throws<ArgumentException>(() => resources.SetBaseResourceCap(ResourceType.Item1, 10));

        // Adding 15 clamps to the cap of 10, and taking 25 floors at 0.
        resources.UpdateResourceQuantity(ResourceType.Item1, 15);
        Assert.Equal(10f, resources[ResourceType.Item1]);
        resources.UpdateResourceQuantity(ResourceType.Item1, -25);
        Assert.Equal(0f, resources[ResourceType.Item1]);
        resources.UpdateResourceQuantity(ResourceType.Item1, 4, false);
        Assert.Equal(4f, resources[ResourceType.Item1]);
        // The lifetime total of 15 is the first gain in full, even though it was clamped to 10.
        // The loss and the gain added with false do not count toward it.
        Assert.Equal(15f, resources.GetLifetimeResourceQuantity(ResourceType.Item1));

        // Each cap bonus adds to the base: 10 + 5 + 5 = 20, with a bonus of 10. SetResourceCap
        // then sets the cap outright to 12, and quantities clamp to it.
        resources.UpdateResourceCap(ResourceType.Item1, 5);
        resources.UpdateResourceCap(ResourceType.Item1, 5);
        Assert.Equal(20f, resources.GetResourceCap(ResourceType.Item1));
        Assert.Equal(10f, resources.GetResourceCapBonus(ResourceType.Item1));
        resources.SetResourceCap(ResourceType.Item1, 12);
        Assert.Equal(12f, resources.GetResourceCap(ResourceType.Item1));
        resources.UpdateResourceQuantity(ResourceType.Item1, 20);
        Assert.Equal(12f, resources[ResourceType.Item1]);

        resources.SetBaseResourceCap(ResourceType.Item2, 5);
        resources.allowUnboundedResources = true;
        // The arguments are quantity 8, lifetime 30 and a cap bonus of 1, so the cap becomes 5 + 1
        // = 6. With unbounded resources allowed, 8 is kept above the cap and can grow to 9.
        resources.LoadResourceData(ResourceType.Item2, 8, 30, 1);
        Assert.Equal(8f, resources[ResourceType.Item2]);
        Assert.Equal(30f, resources.GetLifetimeResourceQuantity(ResourceType.Item2));
        Assert.Equal(6f, resources.GetResourceCap(ResourceType.Item2));
        resources.UpdateResourceQuantity(ResourceType.Item2, 1);
        Assert.Equal(9f, resources[ResourceType.Item2]);

        resources.SetBaseResourceCap(ResourceType.Worker, 5);
        resources.allowUnboundedResources = false;
        resources.SetBaseResourceCap(ResourceType.Item4, 5);
        // With a bonus of 5 the cap is 10, so the loaded 8 is kept.
        resources.LoadResourceData(ResourceType.Item4, 8, 8, 5);
        Assert.Equal(8f, resources[ResourceType.Item4]);
        try
        {
            Main.assignedWorkers = 2;
            // The assigned workers come off the worker cap: 5 − 2 = 3.
            resources.UpdateResourceQuantity(ResourceType.Worker, 9);
            Assert.Equal(3f, resources[ResourceType.Worker]);
        }
        finally
        {
            Main.assignedWorkers = 0;
        }
        // Reading a type that was never registered gives 0 instead of throwing.
        Assert.Equal(0f, resources[ResourceType.Item3]);
    }

    [Fact]
    public void AverageBufferAveragesTheLastEntriesOverTheirTimeAndFlagsJumps()
    {
        var buffer = new AverageBuffer(4);
        Assert.Equal(0f, buffer.GetAverage());
        // Only the last 4 entries count. The last four are (0.5 s, 1), so the average is 4 / 2 = 2
        // per second, and the two entries of 9 have dropped out.
        for (int i = 0; i < 6; i++) buffer.Add(0.5f, i < 2 ? 9f : 1f);
        Assert.Equal(2f, buffer.GetAverage());
        Assert.Equal(0.5f, buffer.GetTimeToCap(2f, 60f, out string label));
        Assert.Equal("To Cap:", label);

        // Four entries of −0.5 over 1 s each give an average of −0.5. The label switches to "To
        // Zero:" when the average falls.
        for (int i = 0; i < 4; i++) buffer.Add(1f, -0.5f);
        Assert.Equal(2f, buffer.GetTimeToCap(60f, 0f, out label));
        Assert.Equal("To Zero:", label);

        // The jump between entries is still flagged after 40 steady entries, and it clears only on
        // the 41st.
        Assert.True(buffer.IsUnstable());
        for (int i = 0; i < 40; i++) buffer.Add(1f, 0f);
        Assert.True(buffer.IsUnstable());
        buffer.Add(1f, 0f);
        Assert.False(buffer.IsUnstable());
        // A rise to 1.5 is not flagged, but the drop back to 0 after it is.
        buffer.Add(1f, 1.5f);
        Assert.False(buffer.IsUnstable());
        buffer.Add(1f, 0f);
        Assert.True(buffer.IsUnstable());

        // Reset empties the buffer, so the average returns to 0.
        buffer.Reset();
        Assert.Equal(0f, buffer.GetAverage());
    }

    /// <summary>
    /// Each tap first tops up 100 ore and 10 metal so the price does not block it. It waits a frame
    /// before and after the tap so the row and the job reflect the change.
    /// </summary>
    private static void Upgrade(GameRunner game, string row, int taps = 1)
    {
        for (int i = 0; i < taps; i++)
        {
            game.Type("ItemAdd Item1 100");
            game.Type("ItemAdd Item2 10");
            game.Wait(FRAME);
            game.Tap(ROWS + row, "JobUpgradeRow.OnClick");
            game.Wait(FRAME);
        }
    }

    // The notifications shown, one after another, each ending as its animation's closing event would end it.
    private static List<string> Notifications(GameRunner game, Main main)
    {
        var shown = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            shown.Add(main.notificationPanelView.notificationText.text);
            main.notificationPanelView.OnAnimationComplete();
            // Waiting a frame gives the panel time to show the next queued text before it is read.
            game.Wait(FRAME);
        }
        return shown;
    }

    /// <summary>
    /// activeInHierarchy leaves out panels under an inactive tab. Sorting by name makes the result
    /// independent of dictionary order.
    /// </summary>
    private static string[] ActivePanels(Main main) =>
        main.jobPanelDict.Values.Where(v => v.gameObject.activeInHierarchy).Select(v => v.name).OrderBy(n => n).ToArray();

    private static ResourceCollection Resources(params ResourceType[] types)
    {
        // Reference data is loaded and initialised before any Job is built, since the scene-free
        // tests never start the game.
        UnityEngine.Resources.LoadAll(string.Empty);
        ReferenceDataManager.Initialize();
        var resources = new ResourceCollection();
        foreach (ResourceType type in types) resources.SetBaseResourceCap(type, 10);
        return resources;
    }

    /// <summary>
    /// Uses a fresh jobs dictionary and no upgrades, for tests that only need requirements.
    /// </summary>
    private static Job NewJob(ResourceCollection resources, ResourceType output, params JobRequirement[] requirements) =>
        NewJob(resources, output, new Dictionary<ResourceType, Job>(), new JobUpgradeData[0], requirements);

    private static Job NewJob(ResourceCollection resources, ResourceType output, Dictionary<ResourceType, Job> jobs, JobUpgradeData[] upgrades, params JobRequirement[] requirements)
    {
        // Each run yields 1 of the output, and the base rate is 1, which is the 1 that
        // GetProductionRate reports before any upgrade.
        var job = new Job(output.ToString(), requirements.ToList(), new JobReward(output, 1f), 1f, new JobBoostData(), upgrades, jobs, resources, true);
        // Details and Workers are registered as already unlocked, at no cost, so the direct tests
        // never have to pay for modules.
        job.jobModuleStates.Add(JobUnlockModule.Details, new JobModuleState(JobUnlockModule.Details, 0, ResourceType.None, JobUnlockStartingStateType.Unlocked));
        job.jobModuleStates.Add(JobUnlockModule.Workers, new JobModuleState(JobUnlockModule.Workers, 0, ResourceType.None, JobUnlockStartingStateType.Unlocked));
        return job;
    }

    /// <summary>
    /// Every row starts locked but revealed and unlocks for 2 metal. Level-ups are paid in ore,
    /// except CapUpgrade, which is paid in metal. The price grows by 1.5 per level.
    /// </summary>
    private static JobUpgradeData UpgradeData(JobUpgradeType type, int maxLevel, float cost, float value, float increment, bool disabled = false) => new JobUpgradeData
    {
        upgradeType = type,
        disabled = disabled,
        locked = true,
        revealed = true,
        upgradeResource = type == JobUpgradeType.CapUpgrade ? ResourceType.Item2 : ResourceType.Item1,
        baseMaxLevel = maxLevel,
        costCurve = new JobUpgradeCurve { startValue = 8f * cost, growthRate = 1.5f },
        valueCurve = new JobUpgradeCurve { startValue = value, growthRate = type == JobUpgradeType.Production ? 0.5f : 1f, increment = increment },
        unlockCost = 2,
        unlockResource = ResourceType.Item2,
        messageData = new List<JobUpgradeMessageData>()
    };
}
