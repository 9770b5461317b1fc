/*
 * Runs an incremental production game scene from one Unity component. It builds jobs, research
 * topics and event unlocks from reference data, restores the saved state and replays progress for
 * time spent away, then advances everything each fixed step. Startup is a coroutine that spreads
 * the work over frames and sets startupComplete last; the per-frame, pause and quit callbacks
 * return early until then, because the lists and controllers they use are still empty or null.
 * Static fields hold the prestige totals, the speed-boost timers and the assigned worker count,
 * and they outlive the scene reload that a reset performs. For that reason Awake rereads the
 * prestige values from PlayerPrefs, ResetGame zeroes the boost timers, and LoadState restores the
 * rest from the save. Combat, the skill stores, research and the log are wired in through
 * callbacks handed to their controllers, and console command handlers registered in Awake expose
 * the same operations for testing.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Battle;
using Game.Extensions;
using Opencoding.CommandHandlerSystem;
using SimpleCrossPromo;
using Velrilix.Core;
using Velrilix.Library.Analog;
using Velrilix.Library.Analog.Events.Base.App;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

#endregion

public class Main : MonoBehaviour
{
    /// <summary>
    /// Sum of prestige bonus resource banked over all prestiges, read from PlayerPrefs in Awake.
    /// Each unit adds PRESTIGE_BONUS_SPEED_BOOST_FACTOR to both speed multipliers, so 10 units add
    /// 0.1.
    /// </summary>
    public static int lifetimePrestigeBonus;

    /// <summary>
    /// Number of prestiges performed, read from PlayerPrefs in Awake. Each one adds
    /// PRESTIGE_SPEED_BOOST_FACTOR to the multipliers, and any value above zero makes
    /// InitializePrestigeUnlocks open the ad and prestige jobs on every start.
    /// </summary>
    public static int totalLifetimePrestiges;
    /// <summary>
    /// Seconds of speed boost left; SpeedBoostEnabled is true while this is above zero. It counts
    /// down in FixedUpdate, loses the whole paused span in UpdateJobsForPausedTime, and is written
    /// to the save.
    /// </summary>
    public static float speedBoostTimer;
    /// <summary>
    /// Seconds until another boost may start; IsSpeedBoostReady needs it at zero or below.
    /// OnAdComplete sets it together with the boost timer, and with both lengths at 600 seconds the
    /// next boost becomes available just as the current one runs out.
    /// </summary>
    public static float speedBoostRechargeTimer;
    /// <summary>
    /// These preference keys hold 1 or 0; they are read at startup and rewritten by the sound and
    /// dark mode toggles.
    /// </summary>
    public static string AUDIO_MUTE_PREF_KEY = "AUDIO_MUTE_PREF";
    public static string DARK_MODE_PREF_KEY = "DARK_MODE_PREF";
    public static string RESEARCH_HIDE_PREF_KEY = "RESEARCH_HIDE_PREF";
    /// <summary>
    /// Additive speed bonus per prestige: three prestiges add 0.15 to both GetPrestigeEffect and
    /// GetTotalSpeedBoostMultiplier.
    /// </summary>
    public static float PRESTIGE_SPEED_BOOST_FACTOR = 0.05f;
    public static float PRESTIGE_BONUS_SPEED_BOOST_FACTOR = 0.01f;
    /// <summary>
    /// The prestige totals live in PlayerPrefs under these keys rather than in the save file, so
    /// SaveManager.DeleteSave in ResetGame leaves them in place across the scene reload.
    /// </summary>
    public static string PRESTIGE_BONUS_RESOURCE_COUNT_PREF_KEY = "PRESTIGE_BONUS_RESOURCE_COUNT_PREF";
    public static string PRESTIGE_TOTAL_PREF_KEY = "PRESTIGE_TOTAL_PREF";
    /// <summary>
    /// Both lengths are 600 seconds. FixedUpdate counts them down by deltaTime times
    /// runtimeSpeedModifier, so the SetGlobalSpeed command shortens them as well.
    /// </summary>
    public static float SPEED_BOOST_RECHARGE = 10f * 60;
    public static float SPEED_BOOST_DURATION = 10f * 60;
    /// <summary>
    /// Base multiplier while a boost runs, used in place of 1 in GetTotalSpeedBoostMultiplier;
    /// prestige bonuses are added on top of it rather than multiplied.
    /// </summary>
    public static float SPEED_BOOST_FACTOR = 1.5f;
    private static Color MAX_WORKER_TINT = new Color(0.1254902f, 0.78431374f, 0.4f);
    /// <summary>
    /// When true, the battle controller receives zero time each step, so combat freezes while jobs
    /// keep running; only the ToggleBattlePause command flips it.
    /// </summary>
    private bool battlePause;

    private const string DEV_ANALOG_URL = "https://events.example/clicker-dev/v1/events";
    private const string PROD_ANALOG_URL = "https://events.example/clicker-prod/v1/events";

    public AdsController adsController;
    /// <summary>
    /// Event client shared through a static field. InitializeAnalog creates it disabled with an
    /// empty user id, and RefreshAnalogEventContext later swaps in a context that carries userId.
    /// </summary>
    public static Analog analog;
    public AnalogController analogController;
    public VelrilixSubroutineController subroutineController;

    public GameObject loadingOverlay;
    public Image loadingOverlayImage;
    public Text loadingOverlayText;
    public static string userId;

    /// <summary>
    /// Multiplier set by the SetGlobalSpeed command. It scales the job step and the boost timer
    /// countdowns in FixedUpdate, but not the offline replay.
    /// </summary>
    public float runtimeSpeedModifier = 1.0f;
    /// <summary>
    /// Smallest slice of offline time replayed per iteration in UpdateJobsForPausedTime. Longer
    /// absences use larger slices, so a replay takes at most about a thousand iterations.
    /// </summary>
    private const float REPLAY_TICK = 0.5f;
    /// <summary>
    /// Filled from ReferenceDataManager in Awake. STARTING_PAGE is cast from a numeric constant to
    /// the page enum.
    /// </summary>
    public static float GLOBAL_GAME_SPEED_MODIFIER;
    public static float SAVE_GAME_INTERVAL;
    public static string GAME_VERSION;
    public static GamePage STARTING_PAGE;

    /// <summary>
    /// Workers placed on jobs and thus removed from the Worker resource. GetTotalWorkers and the
    /// trend tracking add them back, so moving workers does not change the total.
    /// </summary>
    public static float assignedWorkers;
    public static ProductionTab currentTab;
    public static BattleTab currentBattleTab;

    /// <summary>
    /// Seconds accumulated since the last periodic save; AttemptSave compares this with
    /// SAVE_GAME_INTERVAL.
    /// </summary>
    public float saveGameTimer;

    public ScrollRect scrollRect;
    public RectTransform scrollContainer;

    public ResourceCollection resourceCollection;

    /// <summary>
    /// Panel view per produced resource, filled by CreateJobPanel. Its keys match jobsByResource,
    /// and FixedUpdate relies on that when it looks up each panel's job.
    /// </summary>
    public Dictionary<ResourceType, JobPanelView> jobPanelDict;

    /// <summary>
    /// Panels grouped by page. StartupCoroutine creates all four page lists before any panel
    /// exists, so CreateJobPanel can add to pageJobPanels[page] without a check.
    /// </summary>
    public Dictionary<GamePage, List<JobPanelView>> pageJobPanels;
    /// <summary>
    /// Panels placed in the scene for editing only; HidePreviewPanels disables them at the start of
    /// StartupCoroutine.
    /// </summary>
    public List<JobPanelView> previewPanels;

    public ProductionTabsView tabsView;

    public GameObject topBG;

    public GameObject topBGBorder;

    public BattleTabsView battleTabsView;
    private List<Job> jobs;

    /// <summary>
    /// At most one unmuted job per production tab. StartupCoroutine picks the first automatable job
    /// for each tab, and ChangeHumControl moves the entry when a job takes or gives up the sound.
    /// An entry can hold null after ChangeHumControl finds no replacement.
    /// </summary>
    private Dictionary<ProductionTab, Job> hummingJobOnTab;

    /// <summary>
    /// Lookup from output resource to its job. The same dictionary instance goes to unlock objects
    /// and to save loading, both before and after CreateJobs fills it, so it must not be replaced.
    /// </summary>
    private Dictionary<ResourceType, Job> jobsByResource;

    private List<ResearchTopic> researchTopics;

    /// <summary>
    /// Research topics keyed by reference. They are handed to ResearchUnlockResearch and to skill
    /// store unlocks so that one unlock can open another topic.
    /// </summary>
    private Dictionary<ResearchReference, ResearchTopic> researchTopicsByReference;

    private List<EventUnlock> eventUnlocks;

    /// <summary>
    /// Event unlocks keyed by the resource that triggers them; Add throws if two event data entries
    /// share a trigger resource.
    /// </summary>
    private Dictionary<ResourceType, EventUnlock> eventUnlocksByResource;

    public GameObject jobPanelViewPrefab;
    public GameObject jobPanelPrestigeViewPrefab;

    public GameObject productionPage;

    public GameObject researchPage;

    public GameObject upgradesPage;

    public LogView logView;
    public Image workerInventoryIcon;
    public Text workerInventoryLabel;
    public bool showInventoryLabel;
    /// <summary>
    /// Worker counts from the previous fixed step; the inventory label text is rebuilt only when
    /// either value changes.
    /// </summary>
    private float previousWorkers = 0;
    private float previousWorkerCap = 0;

    /// <summary>
    /// Resource the player last signalled through JobIntent. It is passed to every DoJob call in
    /// the next fixed step and cleared to None at the end of that step.
    /// </summary>
    private ResourceType jobIntent;
    public NavMenuView navMenu;
    public ResearchController researchController;
    public LogController logController;
    /// <summary>
    /// Panels, page changes and unlocks set this to request a layout pass. FixedUpdate clears it
    /// and calls RecalculatePositions at most once per step, and the log branch of that method may
    /// set it again.
    /// </summary>
    public bool recalculatePositionsDirtyFlag;
    /// <summary>
    /// Stays false until the end of the first full fixed step. While it is false, new log messages
    /// do not play the nav notification animation, so logs found at startup stay silent.
    /// </summary>
    public bool firstLogPass;
    /// <summary>
    /// UTC moment of the last pause, quit or catch-up. UpdateJobsForPausedTime measures offline
    /// time from it and resets it to now when done.
    /// </summary>
    public DateTime pausedDateTime;
    public NotificationPanelView notificationPanelView;

    /// <summary>
    /// Both counters gain each fixed step's time; only the total also gains the whole paused span.
    /// </summary>
    [HideInInspector] public double playerActiveTime;

    [HideInInspector] public double playerTotalTime;
    public Text pageTitle;
    public Player player;
    public BattleController battleController;

    public CombatViewController combatViewController;
    public BattleEquipmentViewController equipmentViewController;
    public BattleLoadoutViewController loadoutViewController;
    public BattleStatsViewController statsViewController;
    public BattleTransitionOverlayView battleTransitionOverlay;
    public BattleEndOverlayView battleEndOverlayView;

    /// <summary>
    /// Set only as the last step of StartupCoroutine; FixedUpdate, Update, LateUpdate and the pause
    /// and quit handlers do nothing until it is true.
    /// </summary>
    private bool startupComplete;
    private bool jobPanelCreationComplete;
    public static bool audioMuted;
    public SettingsButtonView settingsButton;

    public Image mainBackground;
    public bool isDarkMode;
    /// <summary>
    /// Output resources of the jobs whose mode is Prestige and AdJob, recorded by CreateJobs so
    /// that InitializePrestigeUnlocks can open them after a prestige.
    /// </summary>
    private ResourceType prestigeJob;
    private ResourceType adJob;

    /// <summary>
    /// Runs before Start. It sets the layout and audio defaults, loads reference data and the
    /// constants read from it, registers the console commands and reads the prestige and mute
    /// preferences. Volume starts at zero, and FixedUpdate raises it step by step once startup
    /// ends.
    /// </summary>
    private void Awake()
    {
        //toggles canvas scaling based on aspect ratio - prevents weird layout stretching on wide screens
        float screenAspect = (float) Screen.width / Screen.height;

        // Wider screens move the canvas scaler toward matching height. For example, 1536x2048
        // gives 0.75 and gets 0.6, while 1080x1920 gives 0.5625 and keeps the scene's setting.
        if (screenAspect > 0.7f)
        {
            CanvasScaler scaler = GetComponent<CanvasScaler>();
            scaler.matchWidthOrHeight = 0.6f;
        }

        loadingOverlay.SetActive(true);
        Application.targetFrameRate = 30;
        AudioListener.volume = 0;

        // Loads every asset in any Resources folder into memory while the loading overlay covers
        // the screen.
        Resources.LoadAll(string.Empty); //preload all assets
        // Reference data must be ready before the constants below and the log controller are read
        // from it.
        ReferenceDataManager.Initialize();

        GLOBAL_GAME_SPEED_MODIFIER = ReferenceDataManager.GetConstant(ConstantType.GLOBAL_GAME_SPEED_MODIFIER);

        SAVE_GAME_INTERVAL = ReferenceDataManager.GetConstant(ConstantType.SAVE_GAME_INTERVAL);

        GAME_VERSION = ReferenceDataManager.gameVersion;

        STARTING_PAGE = (GamePage) ReferenceDataManager.GetConstant(ConstantType.STARTING_PAGE);

        // This static is reset here because it outlives a scene reload; LoadState then restores
        // the saved count.
        assignedWorkers = 0;
        logController = new LogController(ReferenceDataManager.GetLogData());
        // Makes the console command methods on this instance callable. OnDestroy removes them so
        // that a reloaded scene leaves no handlers on a destroyed object.
        CommandHandlers.RegisterCommandHandlers(this);
        OSCHandler.Instance.Init();

        pageTitle.text = string.Empty;

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install starts unmuted and
        // with no prestige bonus.
        audioMuted = PlayerPrefs.GetInt(AUDIO_MUTE_PREF_KEY) == 1;
        lifetimePrestigeBonus = PlayerPrefs.GetInt(PRESTIGE_BONUS_RESOURCE_COUNT_PREF_KEY);
        totalLifetimePrestiges = PlayerPrefs.GetInt(PRESTIGE_TOTAL_PREF_KEY);
    }


    private void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(this);
    }

    /// <summary>
    /// On pause, stamps the time and saves so the offline span can be measured later; on resume,
    /// replays that span through the jobs behind the loading overlay. Both paths need jobs, which
    /// exists once StartupCoroutine has built it.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!startupComplete) return;

        if (pauseStatus && jobs != null)
        {
            pausedDateTime = DateTime.UtcNow;

            SaveState();
        }
        else if (jobs != null)
        {
            loadingOverlay.SetActive(true);

            // The replay runs to completion inside this call before the overlay is switched off
            // again.
            UpdateJobsForPausedTime();

            loadingOverlay.SetActive(false);
        }
    }

    /// <summary>
    /// Quitting stamps the time and saves, so the next launch's LoadState can replay the gap
    /// through UpdateJobsForPausedTime.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (!startupComplete) return;

        pausedDateTime = DateTime.UtcNow;

        SaveState();
    }


    /// <summary>
    /// Builds the game in a fixed order, yielding to the end of a frame between most steps. The
    /// order matters. Jobs, research and event unlocks must exist before LoadState writes saved
    /// values into them. The user id must be known before the analytics context is refreshed. The
    /// player must exist before the combat views and the skill store replay. Panels must exist
    /// before humming jobs are chosen.
    /// </summary>
    private IEnumerator StartupCoroutine()
    {
        loadingOverlay.SetActive(true);

        // Analytics logging prevention is switched on here and off again near the end, covering
        // the loading of state and the replay of unlocks.
        AnalyticsController.SetLoggingPrevention(true);

        HidePreviewPanels(); //editor preview panels (should not exist at runtime)

        jobs = new List<Job>();
        jobsByResource = new Dictionary<ResourceType, Job>();

        resourceCollection = new ResourceCollection();
        // Unbounded resources are allowed only while state is loaded and unlocks are replayed; the
        // flag is cleared again near the end of this coroutine.
        resourceCollection.allowUnboundedResources = true;

        hummingJobOnTab = new Dictionary<ProductionTab, Job>();

        researchTopics = new List<ResearchTopic>();
        researchTopicsByReference = new Dictionary<ResearchReference, ResearchTopic>();

        eventUnlocks = new List<EventUnlock>();
        eventUnlocksByResource = new Dictionary<ResourceType, EventUnlock>();

        jobPanelDict = new Dictionary<ResourceType, JobPanelView>();
        //create page-panel lists
        pageJobPanels = new Dictionary<GamePage, List<JobPanelView>>();
        // CreateJobPanel indexes pageJobPanels by page without a check, so a job on a page outside
        // these four would throw KeyNotFoundException.
        pageJobPanels.Add(GamePage.Production, new List<JobPanelView>());
        pageJobPanels.Add(GamePage.Research, new List<JobPanelView>());
        pageJobPanels.Add(GamePage.Log, new List<JobPanelView>());
        pageJobPanels.Add(GamePage.Combat, new List<JobPanelView>());
        yield return new WaitForEndOfFrame();

        workerInventoryLabel.gameObject.SetActive(false);

        // Sets base caps and builds research topics and event unlocks. Their unlock objects
        // receive jobsByResource while it is still empty, and CreateJobs fills that same instance
        // next.
        SetStartingItems();

        yield return new WaitForEndOfFrame();

        CreateJobs();

        yield return new WaitForEndOfFrame();

        // May give null on a first run; LoadState, InitializeUserId and CheckVersion each handle
        // the null case.
        MainSaveState mainSaveState = SaveManager.LoadFromDisk();

        yield return new WaitForEndOfFrame();
        LoadState(mainSaveState);
        yield return new WaitForEndOfFrame();

        // The analytics client starts with an empty user id; once InitializeUserId has set userId,
        // RefreshAnalogEventContext replaces the context.
        InitializeAnalog();

        yield return new WaitForEndOfFrame();

        InitializeUserId(mainSaveState);
        CheckVersion(mainSaveState);

        yield return new WaitForEndOfFrame();

        RefreshAnalogEventContext();

        // Panel creation runs as its own coroutine that yields between batches; this loop waits
        // for its completion flag before anything touches the panels.
        StartCoroutine(CreateJobPanelsCoroutine());

        while (!jobPanelCreationComplete) yield return new WaitForEndOfFrame();

        //revert to default page and tab
        currentBattleTab = BattleTab.Battle;
        // Battle tabs, the nav menu and the Log and Combat nav buttons start hidden; later unlocks
        // or the UIUnlock command reveal them.
        battleTabsView.gameObject.SetActive(false);

        //finish popup sequence before enabling nav
        navMenu.gameObject.SetActive(false);
        navMenu.SetButtonStatus(GamePage.Log, false);
        navMenu.SetButtonStatus(GamePage.Combat, false);

        // Ad results route back to this class; only OnAdComplete acts, by starting the speed
        // boost.
        adsController = new AdsController(OnAdComplete, OnAdSkipped, OnAdFailed);

        yield return new WaitForEndOfFrame();

        tabsView.Initialize(jobs, SwitchProductionTab);
        battleTabsView.Initialize(SwitchBattleTab);

        yield return new WaitForEndOfFrame();

        // First layout pass for the new panels, run before the visibility flags are set for the
        // starting page.
        RecalculatePositions();

        yield return new WaitForEndOfFrame();
        UpdateJobsForVisiblePage(STARTING_PAGE);

        yield return new WaitForEndOfFrame();

        // The player is built from reference data plus the save, which may be null. The combat and
        // store views take its methods as delegates, so it must exist before them.
        player = new Player(ReferenceDataManager.GetBattlePlayerData(), ReferenceDataManager.GetAllBattleStageData(),
            mainSaveState);
        battleController = new BattleController(OnBattleComplete, player.GetStageProgress);

        yield return new WaitForEndOfFrame();

        combatViewController.Initialize(battleController.GetCurrentBattle, OnStageSelect, player.GetStageProgress,
            resourceCollection);
        yield return new WaitForEndOfFrame();

        equipmentViewController.Initialize(OnStorePurchase, player.GetSkillStoreHistory, resourceCollection);
        yield return new WaitForEndOfFrame();

        loadoutViewController.Initialize(player, resourceCollection, EquipSkill, ClearSkillSlot);
        yield return new WaitForEndOfFrame();

        statsViewController.Initialize(player.HealthStat, player.ShieldStat, player.ShieldRegenerationStat,
            player.ShieldRecoveryStat, resourceCollection, OnPurchaseStatUpgrade);
        yield return new WaitForEndOfFrame();

        // Replays research, event, prestige and skill store unlocks in that order, now that jobs,
        // panels and the player exist.
        InitializeResearchUnlocks();
        yield return new WaitForEndOfFrame();

        InitializeEventUnlocks();
        yield return new WaitForEndOfFrame();

        InitializePrestigeUnlocks();
        yield return new WaitForEndOfFrame();

        ReplaySkillStoreUnlocks();
        yield return new WaitForEndOfFrame();

        researchController.Initialize(researchTopics, AttemptResearch, IsResearchTopicAvailable);
        yield return new WaitForEndOfFrame();

        //add logs
        logController.CheckForNewLogs(resourceCollection);
        yield return new WaitForEndOfFrame();
        logView.AddLogs(logController.GetSortedLogs());
        logView.StopLogAnims();
        yield return new WaitForEndOfFrame();

        //pick one automated job per tab to hum
        foreach (List<JobPanelView> panelSet in pageJobPanels.Values)
        for (int j = 0; j < panelSet.Count; j++)
        {
            Job job = panelSet[j].job;
            if (!hummingJobOnTab.ContainsKey(job.productionTab) && job.CanAutomateJob(resourceCollection, Time.deltaTime))
            {
                job.muted = false;
                hummingJobOnTab.Add(job.productionTab, job);
            }
            else
            {
                job.muted = true;
            }
        }

        yield return new WaitForEndOfFrame();
        // The settings button gets the reset, sound and dark mode callbacks with their current
        // states; the reset it offers is FullResetGame, which also clears prestige.
        settingsButton.Initialize(FullResetGame, ToggleSound, !audioMuted, ToggleDarkMode, PlayerPrefs.GetInt(DARK_MODE_PREF_KEY) == 1);

        AnalyticsController.SetLoggingPrevention(false);

        resourceCollection.allowUnboundedResources = false;
        // The top bar and the tab strip show only when the tab view reports that the unlocked jobs
        // need tabs.
        SetTopMenuStatus(tabsView.IsTabDisplayRequired);
        tabsView.gameObject.SetActive(tabsView.IsTabDisplayRequired);
        AnalyticsController.LogAppOpen();

        logView.dirtyPositionFlag = true;

        //Enable dark mode if preference is set
        if (PlayerPrefs.GetInt(DARK_MODE_PREF_KEY) == 1)
        {
            ToggleDarkMode();
        }

        startupComplete = true;
    }

    private void Start()
    {
        StartCoroutine("StartupCoroutine");
    }

    /// <summary>
    /// One simulation step: combat, jobs in random order, trend tracking, panel visibility, layout,
    /// research and event checks, new logs, the worker label, periodic saving, combat views, volume
    /// fade and boost timers. Inside FixedUpdate, Unity's Time.deltaTime returns the fixed
    /// timestep, so every timer here advances by that step.
    /// </summary>
    private void FixedUpdate()
    {
        if (!startupComplete) return;

        // The subroutine controller is created in InitializeAnalog during startup.
        subroutineController.Update(Time.deltaTime);

        battleController.Update(battlePause ? 0f : Time.deltaTime);

        //handle jobs
        float runSpeed = Time.deltaTime * GLOBAL_GAME_SPEED_MODIFIER * runtimeSpeedModifier *
                         GetTotalSpeedBoostMultiplier();

        //use random work order so fast and slow are not predictable
        int loopIterations = 0;
        var randomList = new bool[jobs.Count];
        while (loopIterations < jobs.Count)
        {
            int rand = Random.Range(0, randomList.Length);
            if (!randomList[rand])
            {
                Job job = jobs[rand];
                job.DoJob(runSpeed, resourceCollection, jobIntent,
                    jobsByResource);

                loopIterations++;
                randomList[rand] = true;
            }
        }

        //check for tabs with decreasing production
        var tabsWithDecreasingProduction = new List<ProductionTab>();
        //update job trend
        for (int i = 0; i < jobs.Count; i++)
        {
            Job job = jobs[i];
            float currentResourceAmount = resourceCollection[job.reward.Resource];
            currentResourceAmount += job.reward.Resource == ResourceType.Worker
                ? assignedWorkers
                : 0; //keep track of assigned workers in average
            if (currentResourceAmount > job.lastUpdateValue)
                job.jobTrend = JobTrend.Increasing;
            else if (currentResourceAmount < job.lastUpdateValue)
                job.jobTrend = JobTrend.Decreasing;
            else
                job.jobTrend = JobTrend.Flat;

            job.productionAverage.Add(Time.deltaTime, currentResourceAmount - job.lastUpdateValue);

            job.lastUpdateValue = currentResourceAmount;

            if (job.jobTrend == JobTrend.Decreasing)
                if (!tabsWithDecreasingProduction.Contains(job.productionTab))
                    tabsWithDecreasingProduction.Add(job.productionTab);
        }


        //update job panels
        foreach (KeyValuePair<ResourceType, JobPanelView> entry in jobPanelDict)
        {
            JobPanelView view = entry.Value;
            Job job = jobsByResource[entry.Key];

            bool tabSwitch = (navMenu.currentPage == GamePage.Production &&
                              job.productionTab == currentTab);
            if (job.unlocked && !view.gameObject.activeInHierarchy && tabSwitch)
                view.gameObject.SetActive(true);
            else if (!job.unlocked || ((!tabSwitch) && view.gameObject.activeInHierarchy))
                view.gameObject.SetActive(false);

            if (view.gameObject.activeInHierarchy) view.UpdateJobPanel();
        }

        // An intent lasts exactly one step: every job saw it above, and it is cleared before the
        // next step.
        jobIntent = ResourceType.None;

        //recalculate panel positions
        if (recalculatePositionsDirtyFlag)
        {
            recalculatePositionsDirtyFlag = false;
            RecalculatePositions();
        }

        researchController.UpdateResearchTopicViews();

        CheckEventUnlocks();

        // New log messages are appended each step; after the first step they also flash the Log
        // nav button.
        List<string> messages = logController.CheckForNewLogs(resourceCollection);
        logView.AddLogs(messages);

        if (firstLogPass && messages.Count > 0)
            navMenu.PlayNotificationAnimation(GamePage.Log);


        //handle inventory worker label
        float workerValue = GetAvailableWorkers();
        float workerCapValue = GetTotalWorkers();
        if (workerValue != previousWorkers || workerCapValue != previousWorkerCap)
        {
            workerInventoryLabel.text = workerValue + "/" + workerCapValue;
        }

        if (workerCapValue == GetWorkerCap()) workerInventoryIcon.color = new Color(0f, 1f, 0.54509807f, 1f);
        else workerInventoryIcon.color = Color.white;

        previousWorkers = workerValue;
        previousWorkerCap = workerCapValue;

        // AttemptSave counts this step toward the save interval.
        AttemptSave();

        playerActiveTime += Time.deltaTime;
        playerTotalTime += Time.deltaTime;

        // Combat views refresh only while the combat page object is active.
        if (navMenu.combatPage.gameObject.activeSelf)
        {
            combatViewController.UpdateViews(resourceCollection);
            equipmentViewController.UpdateViews(resourceCollection);
            loadoutViewController.UpdateViews(player, resourceCollection);
            statsViewController.UpdateViews(player.HealthStat, player.ShieldStat, player.ShieldRegenerationStat,
                player.ShieldRecoveryStat, resourceCollection);
        }

        //fade in sound
        if (AudioListener.volume < 1f && !audioMuted) AudioListener.volume += 0.01f;
        else if (audioMuted) AudioListener.volume = 0;

        // Runs once, at the end of the first step, so log notifications are unsuppressed only
        // after the startup logs were added.
        if (!firstLogPass)
        {
            firstLogPass = true;
            LogController.GetInstance().LogNotificationSuppression = false;
        }

        tabsView.UpdateTabAlerts(tabsWithDecreasingProduction);

        // Boost timers count game time scaled by runtimeSpeedModifier, not by the boost multiplier
        // itself.
        if (speedBoostTimer > 0) speedBoostTimer -= (Time.deltaTime * runtimeSpeedModifier);
        if (speedBoostRechargeTimer > 0) speedBoostRechargeTimer -= (Time.deltaTime * runtimeSpeedModifier);
    }

    /// <summary>
    /// Log timers advance per rendered frame rather than per fixed step.
    /// </summary>
    private void Update()
    {
        if (!startupComplete) return;

        logController.UpdateTimers(Time.deltaTime);
    }

    /// <summary>
    /// Counts down from one second after startup. LateUpdate fades the loading overlay while it is
    /// above zero and hides the overlay once it reaches zero.
    /// </summary>
    private float fadeOverlayTimer = 1f;

    private void LateUpdate()
    {
        if (!startupComplete) return;

        if (fadeOverlayTimer <= 0)
        {
            if (loadingOverlay.activeSelf)
                loadingOverlay.SetActive(false);
        }
        else
        {
            fadeOverlayTimer -= Time.deltaTime;
            // Alpha grows linearly: after 0.25 s the timer is 0.75, alpha is 0.25, and the image
            // and text are drawn at 0.75 opacity.
            float alpha = Mathf.Max(0, (1f - fadeOverlayTimer) / 1f);
            loadingOverlayImage.color = new Color(
                loadingOverlayImage.color.r,
                loadingOverlayImage.color.g,
                loadingOverlayImage.color.b,
                1f - alpha);
            loadingOverlayText.color = new Color(
                loadingOverlayText.color.r,
                loadingOverlayText.color.g,
                loadingOverlayText.color.b,
                1f - alpha);
        }

        // Editor only: F5 writes a screenshot named with the current UTC file time.
        if (Application.isEditor)
            if (Input.GetKeyDown(KeyCode.F5))
            {
                string screenshotFileName = "screenshot_" + DateTime.UtcNow.ToFileTime() + ".png";
                Debug.Log("Creating Screenshot: " + screenshotFileName);
                Application.CaptureScreenshot(screenshotFileName);
            }
    }


    /// <summary>
    /// Adds each step's time until the interval is reached, then saves and restarts from zero; the
    /// step that saves adds no time. With a 30 s interval and 0.02 s steps, a save happens about
    /// every 1500 steps.
    /// </summary>
    public void AttemptSave()
    {
        if (saveGameTimer >= SAVE_GAME_INTERVAL)
        {
            SaveState();

            saveGameTimer = 0;
        }
        else
        {
            saveGameTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Writes a save into objects that must already exist: log unlocks, resources, jobs keyed by
    /// resource, research topics and event unlocks, then the statics and the time counters. It ends
    /// by replaying the time between the saved pause stamp and now, so offline progress is applied
    /// before any panel is built. A null save changes nothing.
    /// </summary>
    public void LoadState(MainSaveState mainSaveState)
    {
        if (mainSaveState != null)
        {
            logController.LoadLogUnlockList(mainSaveState.logUnlocks);
            mainSaveState.LoadPlayerResources(resourceCollection);
            mainSaveState.LoadJobs(jobsByResource, resourceCollection);
            mainSaveState.LoadResearch(researchTopics);
            mainSaveState.LoadEventUnlocks(eventUnlocks);

            // paused detection
            this.pausedDateTime = mainSaveState.pausedDateTime;
            assignedWorkers = mainSaveState.assignedWorkers;
            speedBoostTimer = mainSaveState.speedBoostTimer;
            speedBoostRechargeTimer = mainSaveState.speedBoostRechargeTimer;
            playerActiveTime = mainSaveState.playerActiveTime;
            playerTotalTime = mainSaveState.playerTotalTime;

            UpdateJobsForPausedTime();
        }
    }

    /// <summary>
    /// Called from StartupCoroutine after the player and the combat views exist, so unlocks that
    /// reach battle stages or skill stores have something to act on.
    /// </summary>
    public void InitializeResearchUnlocks()
    {
        for (int i = 0; i < researchTopics.Count; i++)
        {
            ResearchTopic topic = researchTopics[i];
            topic.ReplayUnlocks();
        }
    }

    public void InitializeEventUnlocks()
    {
        for (int i = 0; i < eventUnlocks.Count; i++)
        {
            EventUnlock unlock = eventUnlocks[i];
            unlock.ReplayUnlocks();
        }
    }

    /// <summary>
    /// After any prestige, the ad job and the prestige job are unlocked on every start; either one
    /// is skipped if its resource is None.
    /// </summary>
    public void InitializePrestigeUnlocks()
    {
        if (totalLifetimePrestiges > 0)
        {
            if (adJob != ResourceType.None) JobUnlock(adJob);
            if (prestigeJob != ResourceType.None) JobUnlock(prestigeJob);
        }
    }

    /// <summary>
    /// For each store, replays entries 0 to Purchases-1 without notifications, so two purchases
    /// replay entries 0 and 1. OnStorePurchase always buys entry number Purchases next, which keeps
    /// this index order matching the purchase order.
    /// </summary>
    public void ReplaySkillStoreUnlocks()
    {
        List<SkillStoreData> stores = ReferenceDataManager.GetAllSkillStoreData();
        for (int i = 0; i < stores.Count; i++)
        {
            //all store data
            var storeData = stores[i];
            //get player purchases
            PlayerSkillStoreHistory purchaseHistory = player.GetSkillStoreHistory(storeData.displayName);

            //for all purchases, fire unlock
            for (int p = purchaseHistory.Purchases, j = 0; j < p; j++)
            {
                SkillStoreEntry entry = storeData.GetEntry(j);
                TriggerUnlockForSkillStoreEntry(entry, false);
            }
        }
    }

    /// <summary>
    /// Workers are split between the Worker resource, which holds the free ones, and
    /// assignedWorkers. The total is their sum, and the cap is the Worker resource cap.
    /// </summary>
    public float GetWorkerCap()
    {
        return resourceCollection.GetResourceCap(ResourceType.Worker);
    }

    public float GetTotalWorkers()
    {
        return resourceCollection[ResourceType.Worker] + assignedWorkers;
    }

    public float GetAvailableWorkers()
    {
        return resourceCollection[ResourceType.Worker];
    }

    /// <summary>
    /// A negative change assigns workers: -2 moves two from the Worker resource into
    /// assignedWorkers and leaves GetTotalWorkers unchanged. A positive change returns them.
    /// </summary>
    public void UpdateAvailableWorkers(float change)
    {
        assignedWorkers += (change * -1);

        resourceCollection.UpdateResourceQuantity(ResourceType.Worker, change);
    }

    /// <summary>
    /// Recorded for the next fixed step only; every DoJob in that step receives it.
    /// </summary>
    public void JobIntent(ResourceType resourceType)
    {
        jobIntent = resourceType;
    }

    public void AttemptResearch(ResearchTopic researchTopic)
    {
        researchTopic.Upgrade(resourceCollection);
    }

    public bool IsResearchTopicAvailable(ResearchTopic researchTopic)
    {
        return researchTopic.IsAvailable(resourceCollection);
    }

    public void CollapseAllDetailsPanels(GamePage gamePage, ProductionTab tab)
    {
        List<JobPanelView> views = pageJobPanels[gamePage];
        foreach (JobPanelView jobPanelView in views)
            if (jobPanelView.job.productionTab == tab)
                jobPanelView.CollapseDetails();
    }

    private void HidePreviewPanels()
    {
        foreach (JobPanelView hidePanel in previewPanels)
            hidePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Asks the factory for a job for every resource except None; resources with no job come back
    /// null and are skipped. jobsByResource is keyed by each job's reward resource, so two jobs
    /// with the same reward would throw on Add.
    /// </summary>
    private void CreateJobs()
    {
        foreach (ResourceType resource in Enum.GetValues(typeof(ResourceType)))
        {
            if (resource == ResourceType.None) continue;

            Job job = JobFactory.GetJobForItem(resource, jobsByResource, resourceCollection);

            if (job != null)
            {
                jobs.Add(job);
                jobsByResource.Add(job.reward.Resource, job);

                if (job.mode == JobPanelMode.AdJob) adJob = job.reward.Resource;
                if (job.mode == JobPanelMode.Prestige) prestigeJob = job.reward.Resource;
            }
        }
    }

    /// <summary>
    /// Creates panels in ascending panelSortPriority. Because the counter is tested before it is
    /// incremented, it yields to the end of a frame after the seventh panel and then after every
    /// sixth. The page lists inherit this sorted order, and RecalculatePositions stacks panels in
    /// that order.
    /// </summary>
    private IEnumerator CreateJobPanelsCoroutine()
    {
        int jobsCompleted = 0;
        List<Job> orderedJobList = new List<Job>();
        orderedJobList.AddRange(jobsByResource.Values);
        orderedJobList.Sort((job1, job2) => job1.panelSortPriority.CompareTo(job2.panelSortPriority));
        foreach (var job in orderedJobList)
        {
            CreateJobPanel(job, job.gamePage);
            if (jobsCompleted > 5)
            {
                jobsCompleted = 0;
                yield return new WaitForEndOfFrame();
            }

            jobsCompleted++;
        }

        jobPanelCreationComplete = true;
    }

    private void CreateJobPanels()
    {
        List<Job> orderedJobList = new List<Job>();
        orderedJobList.AddRange(jobsByResource.Values);
        orderedJobList.Sort((job1, job2) => job1.panelSortPriority.CompareTo(job2.panelSortPriority));
        foreach (var job in orderedJobList)
        {
            CreateJobPanel(job, job.gamePage);
        }

        jobPanelCreationComplete = true;
    }

    /// <summary>
    /// Prestige jobs use their own prefab. The view registers under the job's reward resource, so a
    /// duplicate throws. Only Production and Research panels are parented; Log and Combat panels
    /// join their lists but stay at the scene root. Passing false to SetParent keeps the prefab's
    /// local layout values instead of its world position.
    /// </summary>
    private void CreateJobPanel(Job job, GamePage page)
    {
        GameObject panelPrefab = job.mode == JobPanelMode.Prestige ? jobPanelPrestigeViewPrefab : jobPanelViewPrefab;
        GameObject panel = Instantiate(panelPrefab);
        panel.name = job.Name;
        JobPanelView view = panel.GetComponent<JobPanelView>();
        view.Initialize(job, resourceCollection, RecalculatePositions, this, page);

        jobPanelDict.Add(job.reward.Resource, view);
        pageJobPanels[page].Add(view);

        switch (page)
        {
            case GamePage.Production:
                panel.transform.SetParent(productionPage.transform, false);
                break;
            case GamePage.Research:
                panel.transform.SetParent(researchPage.transform, false);
                break;
        }
    }

    /// <summary>
    /// Sizes the scroll container for whichever page is active. The log page grows the container to
    /// the newest message. The production page stacks visible panels top-down and sums their
    /// heights. Any other page stretches the container to fill the view with fixed margins.
    /// </summary>
    private void RecalculatePositions(bool pageChanged = true)
    {
        if (logView.gameObject.activeInHierarchy)
        {
            // With no log messages there is nothing to measure, and the container is left as it
            // is.
            RectTransform newestLog = logView.logMessages.Count > 0
                ? (RectTransform) logView.logMessages.Last.Value.gameObject.transform
                : null;

            if (newestLog == null) return;

            // For a newest log at y -1200 with a height of 60, the container becomes 1200 + 60 +
            // 200 = 1460 tall.
            float newHeight = Math.Abs(newestLog.anchoredPosition.y) + newestLog.rect.height + 200.0f;

            if (newHeight == scrollContainer.sizeDelta.y) return;

            scrollContainer.StretchXTopY();
            scrollContainer.pivot = new Vector2(0, 1f);

            scrollContainer.sizeDelta = new Vector2(scrollContainer.sizeDelta.x,
                newHeight);

            // Asks for one more pass next step. The early return on an unchanged height ends this
            // repeat once the layout settles.
            recalculatePositionsDirtyFlag = true;
        }
        else if (productionPage.gameObject.activeInHierarchy)
        {
            if (pageChanged)
            {
                scrollContainer.StretchXTopY();
                scrollContainer.pivot = new Vector2(0, 1f);
            }

            // Only panels on the current tab count while the Production page is open. On other
            // pages, every unlocked active panel is stacked.
            float currentOffset = -22f;
            List<JobPanelView> panelViews = pageJobPanels[GamePage.Production];
            int previousPanelIndex = -1;
            for (int i = 0; i < panelViews.Count; i++)
            {
                JobPanelView view = panelViews[i];

                bool tabSwitch = (navMenu.currentPage != GamePage.Production
                                  || view.job.productionTab == currentTab);

                if (!view.job.unlocked || !view.gameObject.activeSelf || !tabSwitch)
                    continue;

                RectTransform viewRect = view.transform as RectTransform;

                // A hidden details section still counts 28, and 28 more is always added, so a
                // collapsed panel contributes 56 on top of its own height.
                float detailsOffset = view.details.activeSelf
                    ? ((RectTransform) view.details.transform).rect.height + 28f
                    : 28f;

                detailsOffset += 28f; //add to move up next job panel so it fits in default state

                // The first visible panel anchors at -67.26, and the container restarts from that
                // panel's height plus 150 plus its details offset.
                if (previousPanelIndex == -1)
                {
                    scrollContainer.sizeDelta = new Vector2(scrollContainer.sizeDelta.x,
                        viewRect.rect.height + 150 + detailsOffset);
                    viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, -67.26f);
                }
                else
                {
                    JobPanelView prevView = panelViews[previousPanelIndex];
                    RectTransform prevViewRect = prevView.transform as RectTransform;
                    RectTransform prevDetailsRect = prevView.details.transform as RectTransform;
                    // A collapsed previous panel leaves a 24 gap for its details. A simplified
                    // previous panel leaves none and uses its simplified view's height instead of
                    // the panel height.
                    float detailsHeight = prevView.details.activeSelf
                        ? prevDetailsRect.rect.height
                        : 24f; //basic rec off spacing
                    detailsHeight = prevView.job.mode == JobPanelMode.Simplified ? 0 : detailsHeight;

                    float prevViewHeight = prevView.job.mode == JobPanelMode.Simplified
                        ? prevView.simplifiedView.gameObject.GetRectTransform().rect.height
                        : prevViewRect.rect.height;

                    currentOffset = view.job.mode == JobPanelMode.Simplified ? -12f : -22f;

                    // Example: a previous panel at -67.26 with height 200 and collapsed details
                    // puts the next one at -22 - 67.26 - 200 - 24 = -313.26; the gap is -12 when
                    // the next panel is simplified.
                    viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x,
                        currentOffset + prevViewRect.anchoredPosition.y
                        + -prevViewHeight + -detailsHeight);
                    scrollContainer.sizeDelta = new Vector2(scrollContainer.sizeDelta.x,
                        scrollContainer.sizeDelta.y + detailsOffset + viewRect.rect.height);
                }

                previousPanelIndex = i;
            }
        }
        else
        {
            // Any other page, such as Research or Combat, gets a container stretched in both
            // directions with 25 side margins and 80 kept clear at the top.
            scrollContainer.StretchXY();
            scrollContainer.pivot = new Vector2(0, 1f);

            scrollContainer.offsetMin = new Vector2(25f, 0f);
            scrollContainer.offsetMax = new Vector2(-25f, -80f);
            scrollContainer.SetAnchoredPositionY(0f);
        }
    }

    /// <summary>
    /// Every step, each event unlock whose condition the current resources meet is upgraded at
    /// once, without any player action.
    /// </summary>
    private void CheckEventUnlocks()
    {
        for (int i = 0; i < eventUnlocks.Count; i++)
        {
            EventUnlock eventUnlock = eventUnlocks[i];
            if (eventUnlock.IsAvailable(resourceCollection))
            {
                eventUnlock.Upgrade(resourceCollection);
            }
        }
    }

    /// <summary>
    /// Sets base caps for every resource that has job data, then turns research and event data into
    /// topics and tiers. Each tier's unlock list is built in the same order: UI or boost reveal,
    /// research, job, skill store, battle stage. A tier with none of these gets an empty list.
    /// </summary>
    private void SetStartingItems()
    {
        List<JobData> startingJobs = new List<JobData>();
        foreach (ResourceType resourceType in Enum.GetValues(typeof(ResourceType)))
        {
            JobData startingJobData = ReferenceDataManager.GetJobData(resourceType);
            if (startingJobData != null) startingJobs.Add(startingJobData);
        }

        //Set starting item caps
        for (int i = 0; i < startingJobs.Count; i++)
        {
            JobData job = startingJobs[i];
            SetBaseResourceCap(job.outputItem, job.baseItemCap);
        }


        List<ResearchData> researchTopics = ReferenceDataManager.GetResearchData();
        for (int i = 0; i < researchTopics.Count; i++)
        {
            ResearchData researchData = researchTopics[i];

            ResearchTierData[] researchTierData = researchData.tierData;
            ResearchTopicTier[] tiers = new ResearchTopicTier[researchTierData.Length];
            for (int j = 0; j < researchTierData.Length; j++)
            {
                List<ResearchUnlock> unlocks = new List<ResearchUnlock>();

                ResearchTierData tierData = researchTierData[j];

                // Boost is its own unlock type; any other module that is not None becomes a UI
                // reveal on uiUnlockJob.
                if (tierData.uiElementToUnlock != JobRevealModule.None)
                {
                    ResearchUnlock unlock;
                    if (tierData.uiElementToUnlock == JobRevealModule.Boost)
                        unlock = new ResearchUnlockBoost(jobsByResource, tierData.uiUnlockJob);
                    else
                        unlock = new ResearchUnlockUI(jobsByResource, tierData.uiUnlockJob, tierData.uiElementToUnlock);

                    unlocks.Add(unlock);
                }

                if (tierData.researchToUnlock != ResearchReference.None)
                {
                    ResearchUnlockResearch unlock = new ResearchUnlockResearch(tierData.researchToUnlock,
                        researchTopicsByReference);
                    unlocks.Add(unlock);
                }

                if (tierData.jobToUnlock != ResourceType.None)
                {
                    ResearchUnlockJob unlock = new ResearchUnlockJob(jobsByResource, tierData.jobToUnlock);

                    unlocks.Add(unlock);
                }

                if (tierData.storeToUnlock != null)
                {
                    unlocks.Add(new ResearchUnlockSkillStore(tierData.storeToUnlock));
                }

                if (tierData.stageToUnlock != null)
                {
                    unlocks.Add(new ResearchUnlockBattleStage(tierData.stageToUnlock));
                }

                tiers[j] = new ResearchTopicTier(tierData.cost, tierData.currency, tierData.unlockWithPreviousTier,
                    unlocks, tierData.notificationMessage, tierData.researchMessageHeader, tierData.tierMessage,
                    tierData.logMessage);
            }

            ResearchTopic researchTopic = new ResearchTopic(researchData.name, researchData.researchReference, tiers,
                researchData.sortPriority, researchData.startUnlocked);

            // The this prefix is needed because the local list shadows the field. The reference is
            // also registered for ResearchUnlockResearch lookups, so two topics with the same
            // reference would throw.
            this.researchTopics.Add(researchTopic);
            researchTopicsByReference.Add(researchData.researchReference, researchTopic);
        }

        List<EventUnlockData> eventUnlockDataList = ReferenceDataManager.GetEventUnlockData();

        for (int i = 0; i < eventUnlockDataList.Count; i++)
        {
            EventUnlockData unlockData = eventUnlockDataList[i];

            EventUnlockTierData[] triggerTierData = unlockData.triggerTiers;
            EventUnlockTier[] tiers = new EventUnlockTier[triggerTierData.Length];

            for (int j = 0; j < triggerTierData.Length; j++)
            {
                List<ResearchUnlock> unlocksForTier = new List<ResearchUnlock>();

                EventUnlockTierData tierData = triggerTierData[j];

                if (tierData.uiElementToUnlock != JobRevealModule.None)
                {
                    ResearchUnlock unlock;
                    if (tierData.uiElementToUnlock == JobRevealModule.Boost)
                        unlock = new ResearchUnlockBoost(jobsByResource, tierData.uiUnlockJob);
                    else
                        unlock = new ResearchUnlockUI(jobsByResource, tierData.uiUnlockJob, tierData.uiElementToUnlock);

                    unlocksForTier.Add(unlock);
                }

                if (tierData.researchToUnlock != ResearchReference.None)
                {
                    ResearchUnlockResearch unlock = new ResearchUnlockResearch(tierData.researchToUnlock,
                        researchTopicsByReference);
                    unlocksForTier.Add(unlock);
                }

                if (tierData.jobToUnlock != ResourceType.None)
                {
                    ResearchUnlockJob unlock = new ResearchUnlockJob(jobsByResource, tierData.jobToUnlock);

                    unlocksForTier.Add(unlock);
                }

                if (tierData.storeToUnlock != null)
                {
                    unlocksForTier.Add(new ResearchUnlockSkillStore(tierData.storeToUnlock));
                }

                if (tierData.stageToUnlock != null)
                {
                    unlocksForTier.Add(new ResearchUnlockBattleStage(tierData.stageToUnlock));
                }

                tiers[j] = new EventUnlockTier(tierData.cost, unlocksForTier, tierData.notificationMessage,
                    tierData.logMessage);
            }

            EventUnlock eventUnlock = new EventUnlock(unlockData.name, unlockData.triggerResource, tiers);

            eventUnlocks.Add(eventUnlock);
            eventUnlocksByResource.Add(eventUnlock.triggerResource, eventUnlock);
        }
    }


    /// <summary>
    /// Helpers behind the ItemAdd and ItemIncreaseCap console commands.
    /// </summary>
    private void UpdateResource(ResourceType resourceType, float quantity)
    {
        resourceCollection.UpdateResourceQuantity(resourceType, quantity, true);
    }

    private void UpdateResourceCap(ResourceType resourceType, float cap)
    {
        resourceCollection.UpdateResourceCap(resourceType, cap);
    }

    private void SetBaseResourceCap(ResourceType resourceType, float cap)
    {
        resourceCollection.SetBaseResourceCap(resourceType, cap);
    }

    /// <summary>
    /// Turns the time since pausedDateTime into simulated job time and replays it in slices through
    /// the same job and average steps FixedUpdate uses. Only jobIntent is shared with live play,
    /// and panel views are not touched. At the end the pause stamp becomes now, so calling this
    /// twice replays a span only once.
    /// </summary>
    private void UpdateJobsForPausedTime()
    {
        DateTime unpausedTime = DateTime.UtcNow;
        TimeSpan timeSpanPaused = unpausedTime - pausedDateTime.ToUniversalTime();

        // A clock moved backward gives a negative span, which is clamped to no replay at all.
        float timePaused = Mathf.Max(0, (float) timeSpanPaused.TotalSeconds);

        //deduct boost time
        float boostTime = Mathf.Min(timePaused, speedBoostTimer);
        // Read before the timer is reduced. With 300 s of boost left and a 1000 s absence, reading
        // it afterwards would find the boost over and give the lower multiplier.
        float boostMultiplier = GetTotalSpeedBoostMultiplier();

        speedBoostTimer = Mathf.Max(0, speedBoostTimer - timePaused);
        speedBoostRechargeTimer = Mathf.Max(0, speedBoostRechargeTimer - timePaused);
        playerTotalTime += timePaused;

        // Boosted time uses the full boost multiplier and the rest uses only the prestige effect.
        // With two prestiges and 10 bonus units, 1000 s away with 300 s of boost gives 700 × 1.2 +
        // 300 × 1.7 = 1350 s of job time.
        timePaused -= boostTime;
        timePaused *= GetPrestigeEffect();
        timePaused += boostTime * boostMultiplier;


        // Slices are at least 0.5 s, or a thousandth of the total when that is larger: 1350 s
        // gives 1.35 s slices and about 1000 iterations, while 200 s gives 400 slices of 0.5 s.
        float replayTick = Mathf.Max(REPLAY_TICK, timePaused / 1000f);
        //use pausedTime to push job progress forward at the per frame value during average run
        while (timePaused > 0)
        {
            var frameTimeUsed = Math.Min(replayTick, timePaused);

            int iterationsWithNoUpdate = 0;
            //use random setting order so that buildings with higher unassigned worker counts aren't chosen predictably first
            int jobIterations = 0;
            var randomList = new bool[jobs.Count];
            while (jobIterations < jobs.Count)
            {
                int rand = Random.Range(0, randomList.Length);
                if (!randomList[rand])
                {
                    Job job = jobs[rand];
                    // The final true flags an offline replay; the result, together with
                    // jobStarted, tells whether the job did anything in this slice.
                    bool updated = job.DoJob(frameTimeUsed, resourceCollection,
                        jobIntent, jobsByResource, true);
                    iterationsWithNoUpdate += updated || job.jobStarted ? 0 : 1;
                    jobIterations++;
                    randomList[rand] = true;
                }
            }

            //update jobs to reflect backlog statistics - no check for decrease/increase used because paused time counts as flat trend
            for (int i = 0; i < jobs.Count; i++)
            {
                Job job = jobs[i];
                float currentResourceAmount = resourceCollection[job.reward.Resource];
                currentResourceAmount += job.reward.Resource == ResourceType.Worker
                    ? assignedWorkers
                    : 0; //keep track of assigned workers in average
                job.productionAverage.Add(frameTimeUsed, currentResourceAmount - job.lastUpdateValue);
                job.lastUpdateValue = currentResourceAmount;
            }

            // The last slice may be shorter than replayTick; subtracting replayTick then pushes
            // the remainder below zero and ends the loop.
            timePaused -= replayTick;

            //if no jobs updated, break out of loop
            if (iterationsWithNoUpdate >= jobs.Count) break;
        }

        pausedDateTime = DateTime.UtcNow;
    }

    /// <summary>
    /// Taking control mutes the tab's current humming job and makes this one hum. Giving it up
    /// searches every page list for the first job on that tab able to automate, makes it hum, and
    /// stores it or null. The releasing job is muted last, so if the search picked that same job it
    /// ends up muted.
    /// </summary>
    public void ChangeHumControl(Job controllingJob, bool takeControl)
    {
        var runningJobOnTab = hummingJobOnTab.ContainsKey(controllingJob.productionTab)
            ? hummingJobOnTab[controllingJob.productionTab]
            : null;
        if (takeControl)
        {
            if (runningJobOnTab != null) runningJobOnTab.muted = true;

            if (!hummingJobOnTab.ContainsKey(controllingJob.productionTab))
            {
                hummingJobOnTab.Add(controllingJob.productionTab, controllingJob);
            }
            else
            {
                hummingJobOnTab[controllingJob.productionTab] = controllingJob;
            }

            controllingJob.muted = false;
        }
        else
        {
            runningJobOnTab = null;
            foreach (List<JobPanelView> panelSet in pageJobPanels.Values)
            {
                for (int i = 0; i < panelSet.Count; i++)
                {
                    if (panelSet[i].job.productionTab == controllingJob.productionTab)
                    {
                        Job job = panelSet[i].job;
                        if (runningJobOnTab == null && job.CanAutomateJob(resourceCollection, Time.deltaTime))
                        {
                            runningJobOnTab = job;
                            runningJobOnTab.muted = false;
                            break;
                        }
                    }
                }

                if (runningJobOnTab != null) break;
            }

            hummingJobOnTab[controllingJob.productionTab] = runningJobOnTab;
            controllingJob.muted = true;
        }
    }

    /// <summary>
    /// Marks every job as in combat, picks an opponent for the stage and runs the transition
    /// overlay; the battle itself starts in the overlay's completion callback.
    /// </summary>
    public void OnStageSelect(string stageReference)
    {
        //fade the other jobs to indicate the battle is underway
        foreach (List<JobPanelView> panelSet in pageJobPanels.Values)
        {
            for (int i = 0; i < panelSet.Count; i++)
            {
                Job job = panelSet[i].job;
                job.inCombat = true;
            }
        }

        battleController.ChooseNextOpponent(stageReference);

        battleTransitionOverlay.StartTransition(battleController.GetNextOpponent,
            () => StartBattle(stageReference));
    }

    /// <summary>
    /// The stage cost is checked and charged only here, once the transition ends. If the balance
    /// falls short, nothing else happens.
    /// </summary>
    private void StartBattle(string stageReference)
    {
        var battleStageData = ReferenceDataManager.GetBattleStageData(stageReference);
        if (resourceCollection[battleStageData.costResource] >= battleStageData.cost)
        {
            resourceCollection.UpdateResourceQuantity(battleStageData.costResource, -battleStageData.cost, true);

            navMenu.gameObject.SetActive(false);
            battleTabsView.gameObject.SetActive(false);
            SetTopMenuStatus(false);

            battleController.StartBattle(this.player, stageReference, resourceCollection);

            combatViewController.StartNewBattle();
        }
    }

    /// <summary>
    /// The number of purchases so far is the index of the next entry, so a store with two purchases
    /// sells entry 2. The cost is charged, the history advanced and the unlocks fired with
    /// notifications only when GrantSkill returns a skill. The analytics purchase number is that
    /// index plus one.
    /// </summary>
    public void OnStorePurchase(string storeName)
    {
        int purchasesMade = player.GetSkillStoreHistory(storeName).Purchases;
        var storeData = ReferenceDataManager.GetSkillStoreData(storeName);
        var nextPurchase = storeData.GetEntry(purchasesMade);
        var grantedSkill = player.GrantSkill(nextPurchase.skill);
        if (grantedSkill != null)
        {
            loadoutViewController.AddSkill(grantedSkill);
            resourceCollection.UpdateResourceQuantity(nextPurchase.costResource, -nextPurchase.costAmount, true);
            player.UpdatePurchasesForSkillStore(storeName);

            TriggerUnlockForSkillStoreEntry(nextPurchase, true);

            NotificationManager.GetInstance().AddMessage("Learned Skill: " + grantedSkill.SkillName, 7.0f);

            AnalyticsController.LogSkillStorePurchase(storeName, purchasesMade + 1, grantedSkill.SkillName,
                nextPurchase.costAmount, nextPurchase.costResource);
        }
        else
        {
            Debug.LogError("Attempted to purchase owned Skill (" + nextPurchase.skill + ")");
            Debug.LogError("Check storeData, you likely have the same skill being sold twice!");
        }
    }

    /// <summary>
    /// An unknown stat name gives null and is ignored. The cost is charged only when the balance
    /// covers UpgradeCost, which is read before Upgrade is called.
    /// </summary>
    public void OnPurchaseStatUpgrade(string statName)
    {
        PlayerStat stat = player.GetStatByName(statName);

        if (stat != null && resourceCollection[stat.UpgradeResource] >= stat.UpgradeCost)
        {
            resourceCollection.UpdateResourceQuantity(stat.UpgradeResource, -stat.UpgradeCost, true);
            stat.Upgrade();
        }
    }

    /// <summary>
    /// Returns early for a stage that is already unlocked, so the combat view receives each stage
    /// only once.
    /// </summary>
    public void OnUnlockBattleStage(string stageName)
    {
        BattleStageData stageData = ReferenceDataManager.GetBattleStageData(stageName);
        PlayerStageProgressItem stageProgress = player.GetStageProgress(stageName);
        if (stageProgress.IsUnlocked) return; //already unlocked; no-op

        stageProgress.Unlock();
        combatViewController.AddUnlockedBattleStage(stageData);
    }

    /// <summary>
    /// Returns early for a store that is already unlocked, so the equipment view adds each store
    /// only once.
    /// </summary>
    public void OnUnlockSkillStore(string storeName)
    {
        PlayerSkillStoreHistory purchaseHistory = player.GetSkillStoreHistory(storeName);
        if (purchaseHistory.Unlocked) return; //already unlocked, no-op

        purchaseHistory.Unlock();
        equipmentViewController.AddUnlockedSkillStore(storeName, resourceCollection, isDarkMode);
    }

    /// <summary>
    /// Clears the in-combat flag on every job, stops music, records stage progress, debits ammo,
    /// grants drops, logs the fight and saves at once. The nav menu, battle tabs and top bar come
    /// back only when the end overlay animation finishes, since StartBattle hid them.
    /// </summary>
    public void OnBattleComplete(BattleResult battleResult, BattlePlayerAmmoPool playerAmmoPool)
    {
        //un-fade the other jobs as the battle is now done
        foreach (List<JobPanelView> panelSet in pageJobPanels.Values)
        {
            for (int i = 0; i < panelSet.Count; i++)
            {
                Job job = panelSet[i].job;
                job.inCombat = false;
            }
        }

        AudioController.StopMusic();

        player.UpdateStageProgress(battleResult);

        // Ammo resources are settled against what the battle reports as consumed.
        playerAmmoPool.DebitUnusedAmmoResources(resourceCollection, battleResult.ConsumedAmmo);


        for (int i = 0; i < battleResult.Drops.Count; i++)
        {
            var drop = battleResult.Drops[i];

            resourceCollection.UpdateResourceQuantity(drop.item, drop.quantity, true);
        }

        battleEndOverlayView.StartAnimation(() =>
        {
            navMenu.gameObject.SetActive(true);
            battleTabsView.gameObject.SetActive(true);
            SetTopMenuStatus(true);
            combatViewController.OnBattleComplete(battleResult.StageReference);
        });

        // Reads the start time from the current battle and the player's stats as they are after
        // UpdateStageProgress.
        CombatLog combatLog = new CombatLog(
            battleResult.PlayerWon,
            battleController.GetCurrentBattle().StartTime,
            battleResult.StageReference,
            battleResult.OpponentName,
            player.MaxHealth,
            player.MaxShield,
            player.ShieldRegeneration,
            player.ShieldRecovery,
            player.UnlockedSkillSlots,
            player.EquippedSkills,
            playerAmmoPool,
            battleResult.SkillUsages
        );
        AnalyticsController.LogCombat(combatLog);

        SaveState();
    }

    public void UnlockSlot()
    {
        player.UnlockSkillSlot();
        loadoutViewController.RefreshSlotsLockStatus(player);
    }

    /// <summary>
    /// Applies the entry's unlocks against the shared job and research lookups and adds its logs
    /// under the skill's display name. Notifications play only for live purchases, not for the
    /// startup replay.
    /// </summary>
    private void TriggerUnlockForSkillStoreEntry(SkillStoreEntry skillStoreEntry, bool playNotifications)
    {
        SkillStorePurchaseUnlock unlock = new SkillStorePurchaseUnlock(skillStoreEntry.unlocks, jobsByResource,
            researchTopicsByReference);
        unlock.Unlock();
        unlock.AddLogs(skillStoreEntry.skill.displayName);
        if (playNotifications) unlock.PlayNotifications();
    }

    public void EquipSkill(string skillName, int slotIndex)
    {
        player.EquipSkillToSlot(skillName, slotIndex);
    }

    public void ClearSkillSlot(int slotIndex)
    {
        player.ClearSkillSlot(slotIndex);
    }

    /// <summary>
    /// Every page change requests a layout pass and stops scroll momentum. Every page except Log
    /// also jumps back to the top, so the log keeps its scroll position.
    /// </summary>
    public void OnPageChange(GamePage gamePage)
    {
        recalculatePositionsDirtyFlag = true;

        scrollRect.velocity = Vector2.zero;

        if (gamePage != GamePage.Log) scrollContainer.anchoredPosition = new Vector2(scrollContainer.anchoredPosition.x, 0);

        // Can run before panels exist; this return skips the header setup until startup has
        // created the page lists.
        if (pageJobPanels == null) return;
        switch (gamePage)
        {
            case GamePage.Log:
                logView.UpdateLogPositions();
                SetTopMenuStatus(true);
                tabsView.gameObject.SetActive(false);
                battleTabsView.gameObject.SetActive(false);
                pageTitle.text = "LOG";
                break;
            case GamePage.Research:
                SetTopMenuStatus(true);
                tabsView.gameObject.SetActive(false);
                battleTabsView.gameObject.SetActive(false);
                pageTitle.text = "RESEARCH";
                break;
            case GamePage.Production:
                SetTopMenuStatus(tabsView.IsTabDisplayRequired);
                tabsView.gameObject.SetActive(tabsView.IsTabDisplayRequired);
                battleTabsView.gameObject.SetActive(false);
                pageTitle.text = string.Empty;
                break;
            case GamePage.Combat:
                SetTopMenuStatus(true);
                tabsView.gameObject.SetActive(false);
                battleTabsView.gameObject.SetActive(true);
                pageTitle.text = string.Empty;
                break;
            default:
                SetTopMenuStatus(true);
                tabsView.gameObject.SetActive(false);
                pageTitle.text = string.Empty;
                break;
        }

        UpdateJobsForVisiblePage(gamePage);
    }

    /// <summary>
    /// A job counts as visible only when its own page is the one shown and, for production jobs, it
    /// is also on the current tab. On the Production page with tab 2 selected, a tab 3 job is not
    /// visible; on the Research page, every research job is.
    /// </summary>
    private void UpdateJobsForVisiblePage(GamePage gamePage = GamePage.Production)
    {
        List<JobPanelView> viewablePanels = pageJobPanels[gamePage];

        foreach (List<JobPanelView> panelSet in pageJobPanels.Values)
        {
            bool pageVisible = panelSet == viewablePanels;
            for (int i = 0; i < panelSet.Count; i++)
            {
                Job job = panelSet[i].job;
                bool specialVisibleCaseForProduction =
                    (gamePage == GamePage.Production && job.gamePage == GamePage.Production &&
                     currentTab == job.productionTab);
                //mark visibility
                job.visible = (pageVisible && (specialVisibleCaseForProduction ||
                                               !(job.gamePage == GamePage.Production)));
            }
        }
    }

    /// <summary>
    /// Ignores reselecting the current tab. Otherwise it updates visibility, shows the unlocked
    /// panels on the new tab, restores the humming job's sound, hides and marks invisible every
    /// other production panel, scrolls to the top and relayouts at once.
    /// </summary>
    public void SwitchProductionTab(ProductionTab tab)
    {
        if (tab == currentTab) return;

        // Selecting Tab8 also asks the ad controller to check for ready ads.
        if (tab == ProductionTab.Tab8) adsController.CheckForReadyAds();

        currentTab = tab;
        UpdateJobsForVisiblePage();
        List<JobPanelView> productionPanels = pageJobPanels[GamePage.Production];
        foreach (JobPanelView view in productionPanels)
        {
            if (view.job.productionTab == tab && view.job.unlocked)
            {
                view.gameObject.SetActive(true);

                // Only the tab's humming job stays unmuted; the other unlocked jobs on the tab are
                // muted.
                if (hummingJobOnTab.ContainsKey(tab) && hummingJobOnTab[tab] == view.job)
                {
                    view.job.muted = false;
                }
                else
                {
                    view.job.muted = true;
                }
            }
            else
            {
                view.gameObject.SetActive(false);
                view.job.visible = false;
            }
        }

        navMenu.TriggerGlobalFadeAnimation();

        scrollContainer.anchoredPosition = new Vector2(scrollContainer.anchoredPosition.x, 0);

        scrollRect.velocity = Vector2.zero;

        recalculatePositionsDirtyFlag = true;
        RecalculatePositions();
    }

    public void SwitchBattleTab(BattleTab tab)
    {
        // Ignores reselecting the current tab; otherwise it plays the global fade and records the
        // new tab.
        if (tab == currentBattleTab) return;

        navMenu.TriggerGlobalFadeAnimation();

        currentBattleTab = tab;
    }

    [CommandHandler(Description = "Manually cause the game state to be saved.")]
    public void SaveState()
    {
        MainSaveState state = new MainSaveState(resourceCollection, jobsByResource, researchTopics, assignedWorkers,
            eventUnlocks, player.SaveData, pausedDateTime, playerActiveTime, playerTotalTime, userId, GAME_VERSION,
            logController.GetLogUnlockList(), speedBoostTimer, speedBoostRechargeTimer);
        SaveManager.SaveToDisk(state);
        notificationPanelView.gameObject.SetActive(true);
    }

    [CommandHandler(Description = "Delete all current player progress and force game restart.")]
    public void ResetGame()
    {
        AnalyticsController.LogProgressReset();
        analogController.DispatchBatch();
        tabsView.SwitchToTab(ProductionTab.Tab1);
        SaveManager.DeleteSave();
        speedBoostTimer = 0f;
        speedBoostRechargeTimer = 0f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Clears prestige before ResetGame, so the reloaded scene's Awake reads zeros from
    /// PlayerPrefs.
    /// </summary>
    public void FullResetGame()
    {
        ClearPrestigeEffect();
        ResetGame();
    }

    [CommandHandler(Description =
        "Update player quantity of given item type.\n\n EXAMPLE: AddItem RP 100\n RESULT: Grants 100 Research")]
    public void ItemAdd(ResourceType item, float quantity)
    {
        UpdateResource(item, quantity);
        Debug.Log("Granted " + quantity + " of " + item);
    }

    [CommandHandler(Description =
        "Increase player bonus quantity cap for given item type.\n\n EXAMPLE: SetItemCap Item1 50\n RESULT: Player can now possess 50 more of Item1")]
    public void ItemIncreaseCap(ResourceType item, float quantity)
    {
        UpdateResourceCap(item, quantity);
        Debug.Log("Updated Item Cap for " + item + " by " + quantity);
    }

    [CommandHandler(Description =
        "Set GLOBAL SPEED MODIFIER to uniformly speed up all time-based mechanics (DEFAULT: 1)\n\n EXAMPLE: SetGlobalSpeed 5\n RESULT: Game moves 5x faster.")]
    public void SetGlobalSpeed(float speed)
    {
        runtimeSpeedModifier = speed;
        Debug.Log("GLOBAL SPEED MODIFIER now set to " + speed);
    }

    [CommandHandler(Description = "View Total Time Passed Since Game Start")]
    public void PlayerTotalTime()
    {
        // Seconds are truncated to whole seconds, so 3725.9 displays as 01:02:05.
        Debug.Log(new TimeSpan(0, 0, (int) playerTotalTime).ToString());
    }

    [CommandHandler(Description = "View Total Active Time Since Game Start")]
    public void PlayerActiveTime()
    {
        Debug.Log(new TimeSpan(0, 0, (int) playerActiveTime).ToString());
    }

    [CommandHandler(Description = "Reset Combat")]
    public void ResetCombat()
    {
        ReferenceDataManager.RefreshBattlePlayerData();
        var saveGame = SaveManager.LoadFromDisk();
        this.player = new Player(ReferenceDataManager.GetBattlePlayerData(), ReferenceDataManager.GetAllBattleStageData(),
            saveGame);
        battleController.ResetBattle(this.player);
        combatViewController.StartNewBattle();
        Debug.Log("Combat Reset!");
    }

    [CommandHandler(Description = "Reset Combat")]
    public void SkipCombat()
    {
        battleController.ForfeitBattle();
        Debug.Log("Combat Skipped!");
    }

    [CommandHandler(Description = "Win Combat")]
    public void WinCombat()
    {
        battleController.ForceWin();
        Debug.Log("Combat Won!");
    }

    [CommandHandler(Description = "Display User Id")]
    public void DisplayUserId()
    {
        Debug.Log(userId);
    }

    [CommandHandler(Description = "Display Game Version")]
    public void DisplayGameVersion()
    {
        Debug.Log(GAME_VERSION);
    }

    [CommandHandler(Description = "Pause Battle")]
    public void ToggleBattlePause()
    {
        battlePause = !battlePause;
    }

    [CommandHandler(Description = "Test Sound")]
    public void TestSound(string name, float pitchVar = 0, float volume = 1)
    {
        AudioController.PlayAndDestroy(name, pitchVar, volume);
    }

    [CommandHandler(Description =
        "Find Job Reference By Name.\n\nUse returned value for other Job/Item Methods (i.e AddItem, JobModuleReveal)")]
    public void JobFindReference([Autocomplete(typeof(ReferenceDataManager), "GetItemNames")] string jobName)
    {
        Debug.Log(ReferenceDataManager.FindReferenceForItemName(jobName));
    }

    [CommandHandler(Description =
        "Force Unlock Specified Job.\n\nAllows access to indicated job if not already visible.")]
    public void JobUnlock(ResourceType jobName)
    {
        // Throws for a resource with no job. After unlocking, tabs are recalculated, and the
        // Production page is refreshed through OnPageChange when it is showing.
        this.jobsByResource[jobName].UnlockJob();
        tabsView.RecalculateTabs(new List<Job>(this.jobsByResource.Values));
        SetTopMenuStatus(tabsView.IsTabDisplayRequired);

        recalculatePositionsDirtyFlag = true;
        if (navMenu.currentPage == GamePage.Production) OnPageChange(GamePage.Production);
    }

    [CommandHandler(Description =
        "Unlock Global UI Elements.\n\nNavMenu immediately reveals navigation menu, BattleTabs reveals all Battle Tabs.")]
    public void UIUnlock(DebugUIUnlock unlock)
    {
        // NavMenu enables the Combat and Log buttons and shows the menu; BattleTabs unlocks the
        // three non-battle tabs.
        switch (unlock)
        {
            case DebugUIUnlock.NavMenu:
                navMenu.SetButtonStatus(GamePage.Combat, true);
                navMenu.SetButtonStatus(GamePage.Log, true);
                navMenu.gameObject.SetActive(true);
                break;
            case DebugUIUnlock.BattleTabs:
                battleTabsView.UnlockTab(BattleTab.Loadout);
                battleTabsView.UnlockTab(BattleTab.Equipment);
                battleTabsView.UnlockTab(BattleTab.Stats);
                break;
            default:
                break;
        }
    }

    public enum DebugUIUnlock
    {
        NavMenu,
        BattleTabs
    }

    [CommandHandler(Description =
        "Unlock Mission Area.\n\nAllows specified BattleStage to be seen if currently hidden.")]
    public void BattleStageUnlock([Autocomplete(typeof(ReferenceDataManager), "GetBattleStageNames")] string stageName)
    {
        OnUnlockBattleStage(stageName);
    }

    [CommandHandler(Description =
        "Unlock Mission Area.\n\nAllows specified BattleStage to be seen if currently hidden.")]
    public void SkillStoreUnlock(
        [Autocomplete(typeof(ReferenceDataManager), "GetStoreNames")] string skillStoreName)
    {
        OnUnlockSkillStore(skillStoreName);
    }

    [CommandHandler(Description =
        "Reveal All Modules For Job.\n\nImmediately reveals all hidden modules (i.e upgrades, details, workers) for given Job.")]
    public void JobModuleReveal(ResourceType job)
    {
        Job jobObj = this.jobsByResource[job];

        jobObj.RevealWorkers(resourceCollection);
        jobObj.RevealDetails();
        jobObj.RevealUpgrade(JobUpgradeType.ItemCap);
        jobObj.RevealUpgrade(JobUpgradeType.WorkerCap);
        jobObj.RevealUpgrade(JobUpgradeType.Production);
        jobObj.RevealUpgrade(JobUpgradeType.CapUpgrade);
        jobObj.RevealUpgrade(JobUpgradeType.BoostProduction);
        jobObj.RevealUpgrade(JobUpgradeType.BoostWidth);
        jobObj.RevealUpgrade(JobUpgradeType.WorkerEfficiency);
        jobObj.RevealUpgrade(JobUpgradeType.AutomationProduction);
        jobObj.RevealUpgrade(JobUpgradeType.ProductionOutput);
        jobObj.RevealUpgrade(JobUpgradeType.HybridProduction);

        // The boost is marked unlocked only for jobs whose boost type is not None.
        jobObj.boostUnlocked = jobObj.boostData.type != JobBoostType.None;

        recalculatePositionsDirtyFlag = true;
    }

    [CommandHandler(Description =
        "Unlock All Modules For Job.\n\nImmediately unlock any locked modules (i.e details, upgrade, workers) for given Job.")]
    public void JobModuleUnlock(ResourceType job)
    {
        Job jobObj = this.jobsByResource[job];

        jobObj.ForceUnlockModules(resourceCollection);
        jobObj.ForceUnlockUpgrades();

        recalculatePositionsDirtyFlag = true;
    }

    [CommandHandler(Description =
        "Set Upgrade Level for Upgrade in Slot of Given Job.\n\n EXAMPLE: SetJobUpgradeLevel Item3 1 20\n RESULT: Sets Upgrade in Slot 1 of Job Item3 to Level 20")]
    public void JobUpgradeSetLevel(ResourceType job, int slotNumber, int level)
    {
        // Slot numbers are 1-based at the console and 0-based in the job, so slot 1 sets index 0.
        this.jobsByResource[job].SetUpgradeLevel(slotNumber - 1, level);
    }

    [CommandHandler(Description =
        "Grant Skill By SkillName.\n\nImmediately grants given skill to the player.")]
    public void SkillAdd([Autocomplete(typeof(ReferenceDataManager), "GetSkillNames")] string skillName)
    {
        var skill = ReferenceDataManager.GetSkillData(skillName);
        if (skill != null)
        {
            // Grants the skill without any cost or store history change; a null result, which
            // OnStorePurchase reports as an owned skill, changes nothing.
            var grantedSkill = player.GrantSkill(skill);
            if (grantedSkill != null)
            {
                loadoutViewController.AddSkill(grantedSkill);
                NotificationManager.GetInstance().AddMessage("Learned Skill: " + grantedSkill.SkillName, 7.0f);
            }
        }
    }

    [CommandHandler(Description = "type a message to the notification manager")]
    public void Notify(string message)
    {
        NotificationManager.GetInstance().AddMessage(message, 7.0f);
    }

	/// <summary>
	/// Sends two OSC messages to the client registered as Unity at the address note/: first the
	/// nine values with element channel+1 set to 1, then the unchanged values. Both lists copy the
	/// same array, so editing listOn leaves listOff at the base values. channel+1 must index the
	/// nine elements, so channel runs from -1 to 7, and channel 1 sets the third value.
	/// </summary>
	public static void TriggerExternalSound(int channel)
    {
        string oscChannel = "Unity";

        string oscAddress = "note/";

        int defaultNote = 60;
        int maxVolume = 127;

        List<object> listOn = new List<object>();
        List<object> listOff = new List<object>();
        // the message can be any 'object', including List and Array
        object[] messageValueOn = {
            defaultNote,
            maxVolume,
            0, 0, 0,
            0, 0, 0, 0
        };

        listOn.AddRange(messageValueOn);
        listOff.AddRange(messageValueOn);
        listOn[channel+1] = 1;

        // sends a message to an OSC address with one or more *variable* arguments
        OSCHandler.Instance.SendMessageToClient(oscChannel, oscAddress, listOn);
        OSCHandler.Instance.SendMessageToClient(oscChannel, oscAddress, listOff);

    }

    /// <summary>
    /// A save supplies the id. Without one, an id already held in the static field is kept, because
    /// statics outlive a reset's scene reload. Only when none exists is a new GUID made and an
    /// install logged.
    /// </summary>
    private void InitializeUserId(MainSaveState saveState)
    {
        if (saveState != null)
        {
            userId = saveState.userId;
        }
        else
        {
            if (!string.IsNullOrEmpty(userId)) return;

            Debug.Log("Generating New User");
            userId = Guid.NewGuid().ToString();
            AnalyticsController.LogInstall();
        }
    }

    private void CheckVersion(MainSaveState saveState)
    {
        // Only logs whether the saved version matches GAME_VERSION; no data is migrated.
        if (saveState != null)
        {
            if (saveState.gameVersion == GAME_VERSION)
                Debug.Log("No New Version Detected");
            else
                Debug.Log("Version Changed From " + saveState.gameVersion + " to " + GAME_VERSION);
        }
        else
        {
            Debug.Log("No Saved Version Detected");
        }
    }

    /// <summary>
    /// Creates the subroutine and analytics controllers, then an event client aimed at the
    /// development endpoint in the editor and the production endpoint elsewhere, with batches
    /// dispatched every 900 seconds. The client starts disabled.
    /// </summary>
    private void InitializeAnalog()
    {
        subroutineController = new VelrilixSubroutineController();
        analogController = new AnalogController();
        analogController.Initialize();
        analogController.LoadContent();

        bool development = Application.isEditor;
        EnvironmentName environmentName = development ? EnvironmentName.Development : EnvironmentName.Production;
        var url = development ? DEV_ANALOG_URL : PROD_ANALOG_URL;
        var keyStr = development ? ReferenceDataManager.DEV_ANALOG_API_KEY : ReferenceDataManager.PROD_ANALOG_API_KEY;

        EventContext eventContext = new EventContext(GameName.silver, environmentName, string.Empty, Application.version,
            0, 0, 0, 0, new Dictionary<string, string>());
        analog = new Analog(eventContext, true, analogController, url, keyStr, 900/*15 Minute Dispatch*/);
        analog.Enabled = false;
    }

    /// <summary>
    /// Replaces the context with one carrying the now-known userId; it must run after
    /// InitializeUserId.
    /// </summary>
    private void RefreshAnalogEventContext()
    {
        bool development = Application.isEditor;
        EnvironmentName environmentName = development ? EnvironmentName.Development : EnvironmentName.Production;

        EventContext eventContext = new EventContext(GameName.silver, environmentName, userId, Application.version,
            0, 0, 0, 0, new Dictionary<string, string>());
        analog.eventContext = eventContext;
    }

    /// <summary>
    /// The worker label shows only when showInventoryLabel is set and the top bar is active.
    /// </summary>
    private void SetTopMenuStatus(bool active)
    {
        topBGBorder.SetActive(active);
        topBG.SetActive(active);
        workerInventoryLabel.gameObject.SetActive(showInventoryLabel && active);
    }

    /// <summary>
    /// Returns false while a boost runs or the recharge is pending; otherwise it requests a
    /// rewarded ad and returns true, and the boost starts only if OnAdComplete is called.
    /// </summary>
    public bool TriggerTimeAcceleration()
    {
        if (SpeedBoostEnabled || !IsSpeedBoostReady()) return false;

        adsController.ShowRewardedAd();
        return true;
    }

    /// <summary>
    /// Starts a full boost and its recharge together; a skipped or failed ad changes nothing.
    /// </summary>
    public void OnAdComplete()
    {
        speedBoostTimer = SPEED_BOOST_DURATION;
        speedBoostRechargeTimer = SPEED_BOOST_RECHARGE;
    }

    public static bool SpeedBoostEnabled => speedBoostTimer > 0;

    public void OnAdSkipped()
    {
    }

    public void OnAdFailed()
    {
    }

    public static bool IsSpeedBoostReady() => speedBoostRechargeTimer <= 0;

    public bool IsAdReady() => adsController.IsAdReady;

    public void CheckForReadyAds() => adsController.CheckForReadyAds();

    [CommandHandler(Description = "Trigger Prestige")]
    public void AttemptPrestige()
    {
        // Requires any lifetime amount of the requirement resource above zero.
        var canPrestige = resourceCollection.GetLifetimeResourceQuantity(ReferenceDataManager.prestigeRequirement) > 0;
        if (canPrestige)
        {
            // The bonus resource held now is truncated to whole units, so 7.8 banks 7.
            var newPrestiesFromThisPrestige = (int) resourceCollection[ReferenceDataManager.prestigeBonus];
            AnalyticsController.LogPrestige(totalLifetimePrestiges + 1, newPrestiesFromThisPrestige,
                lifetimePrestigeBonus);
            // Writes PlayerPrefs directly rather than the static fields; Awake reloads those
            // statics after ResetGame reloads the scene.
            PlayerPrefs.SetInt(PRESTIGE_TOTAL_PREF_KEY, PlayerPrefs.GetInt(PRESTIGE_TOTAL_PREF_KEY) + 1);
            PlayerPrefs.SetInt(PRESTIGE_BONUS_RESOURCE_COUNT_PREF_KEY,
                PlayerPrefs.GetInt(PRESTIGE_BONUS_RESOURCE_COUNT_PREF_KEY) + newPrestiesFromThisPrestige);
            PlayerPrefs.Save();
            ResetGame();
        }
    }

    [CommandHandler(Description = "Show Prestige Effect")]
    public void ShowPrestigeEffect()
    {
        Debug.Log(GetPrestigeEffect());
    }

    [CommandHandler(Description = "Clear Prestige Effect")]
    public void ClearPrestigeEffect()
    {
        // Clears both the statics and their PlayerPrefs, so the effect drops to 1 now and stays
        // there after a reload.
        totalLifetimePrestiges = 0;
        lifetimePrestigeBonus = 0;
        PlayerPrefs.SetInt(PRESTIGE_TOTAL_PREF_KEY, 0);
        PlayerPrefs.SetInt(PRESTIGE_BONUS_RESOURCE_COUNT_PREF_KEY, 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Two prestiges and 10 bonus units give 1 + 0.1 + 0.1 = 1.2; this multiplies the unboosted
    /// part of offline time.
    /// </summary>
    public float GetPrestigeEffect()
    {
        return 1 + (totalLifetimePrestiges * PRESTIGE_SPEED_BOOST_FACTOR) +
               (lifetimePrestigeBonus * PRESTIGE_BONUS_SPEED_BOOST_FACTOR);
    }

    public int GetNextPrestigeLevel() => totalLifetimePrestiges + 1;

    /// <summary>
    /// Each further prestige adds this constant. GetNextPrestigeBonus gives the extra from the
    /// bonus resource held now, so 5 units add 0.05.
    /// </summary>
    public float GetNextPrestigeEffect() => PRESTIGE_SPEED_BOOST_FACTOR;

    public float GetNextPrestigeBonus() => resourceCollection[ReferenceDataManager.prestigeBonus] * PRESTIGE_BONUS_SPEED_BOOST_FACTOR;

    /// <summary>
    /// With two prestiges, 10 banked units and 5 held, the effect after the next prestige is 1 + 3
    /// × 0.05 + 15 × 0.01 = 1.3.
    /// </summary>
    public float GetNextTotalPrestigeEffect() => 1 + ((GetNextPrestigeLevel() * PRESTIGE_SPEED_BOOST_FACTOR) +
        (lifetimePrestigeBonus + resourceCollection[ReferenceDataManager.prestigeBonus]) *
        PRESTIGE_BONUS_SPEED_BOOST_FACTOR);

    /// <summary>
    /// A running boost replaces the base 1 with 1.5 before the prestige terms are added, so two
    /// prestiges and 10 bonus units give 1.7 boosted and 1.2 otherwise.
    /// </summary>
    public float GetTotalSpeedBoostMultiplier()
    {
        float boost = SpeedBoostEnabled ? SPEED_BOOST_FACTOR : 1;
        return boost +
               (totalLifetimePrestiges * PRESTIGE_SPEED_BOOST_FACTOR) +
               (lifetimePrestigeBonus * PRESTIGE_BONUS_SPEED_BOOST_FACTOR);
    }

    /// <summary>
    /// Stores the new mute state and returns true when sound is on, which is what the settings
    /// button expects.
    /// </summary>
    private bool ToggleSound()
    {
        audioMuted = !audioMuted;
        PlayerPrefs.SetInt(AUDIO_MUTE_PREF_KEY, audioMuted ? 1 : 0);
        PlayerPrefs.Save();
        return !audioMuted;
    }

    [CommandHandler(Description = "Toggle UI Dark Mode")]
    public bool ToggleDarkMode()
    {
        UIColor colorBundle;

        if (isDarkMode)
        {
            colorBundle = new DefaultUIColor();
        }
        else
        {
            colorBundle = new DarkModeUIColor();
        }

        isDarkMode = !isDarkMode;
        PlayerPrefs.SetInt(DARK_MODE_PREF_KEY, isDarkMode ? 1 : 0);
        PlayerPrefs.Save();


        // Set all the colors

        // Main Background
        mainBackground.color = colorBundle.MainBGColor;

        // Research Page Background
        researchController.backgroundImage.color = colorBundle.MainBGColor;

        // Nav Menu Global Fade Layer - transparent
        navMenu.globalFadeLayerImage.color = new Color(colorBundle.MainBGColor.r, colorBundle.MainBGColor.g,
            colorBundle.MainBGColor.b, 0f);

        // Nav Menu Fade Layer
        navMenu.fadeLayer.gameObject.GetComponent<Image>().color = colorBundle.MainBGColor;

        // Log View Messages
        var messageIter = logView.logMessages.First;
        // Already displayed log messages are recoloured here; logMessageColor covers the ones
        // added later.
        while (messageIter != null)
        {
            messageIter.Value.GetComponent<Text>().color = colorBundle.LogTextColor;
            messageIter = messageIter.Next;
        }

        logView.logMessageColor = colorBundle.LogTextColor;
        logView.logOverlay.color = colorBundle.MainBGColor;

        // Research Page Items
        for (int i = 0; i < researchController.researchItems.Count; i++)
        {
            var researchItemView = researchController.researchItems[i];
            researchItemView.itemLabel.color = colorBundle.ResearchTextColor;
            researchItemView.tierLabel.color = colorBundle.ResearchTextColor;
            researchItemView.enabledColor = colorBundle.EnabledButtonColor;
            researchItemView.enabledTextColor = colorBundle.EnabledButtonTextColor;
        }

        // Research History Popup
        researchController.historyPopup.bgImage.color = colorBundle.MainBGColor;
        // The static line colour applies to history lines created later, and the loop recolours
        // the lines already stored.
        HistoryPopupView.lineTextColor = colorBundle.ResearchTextColor;
        for (int i = 0; i < researchController.historyPopup.StoredLines.Count; i++)
        {
            researchController.historyPopup.StoredLines[i].GetComponent<Text>().color =
                colorBundle.ResearchTextColor;
        }


        // Settings Button and Reset Button
        settingsButton.SetButtonBGColor(colorBundle.EnabledButtonColor);
        settingsButton.SetButtonTextColor(colorBundle.EnabledButtonTextColor);

        // Research Toggle Button
        researchController.toggleButtonView.SetButtonBGColor(colorBundle.EnabledButtonColor);
        researchController.toggleButtonView.SetButtonTextColor(colorBundle.EnabledButtonTextColor);

        // Settings Popup
        settingsButton.settingsPopup.SetColors(colorBundle.MainBGColor, colorBundle.ResearchTextColor,
            colorBundle.EnabledButtonColor, colorBundle.EnabledButtonTextColor);

        // Job Panels
        foreach (var pair in jobPanelDict)
        {
            
            // Main job background Color
            pair.Value.mainBackgroundImage.color = colorBundle.JobBGColor;

            pair.Value.mainBorderImage.color = colorBundle.JobBorderColor;

            // Jobs with a custom colour mode keep their own main progress border.
            if (pair.Value.job.colorData.customColorMode == JobCustomColorMode.None)
            {
                // Main Progress Bar Border
                pair.Value.mainProgress.borderImage.color = colorBundle.JobBorderColor;
            }

            // Small Progress Bar Border
            pair.Value.jobProgressSmall.borderImage.color = colorBundle.JobBorderColor;

            // Details Arrow
            pair.Value.detailsArrowView.border.color = colorBundle.JobBorderColor;
            pair.Value.detailsArrowView.BG.color = colorBundle.EnabledButtonColor;
            pair.Value.detailsArrowView.defaultBGColor = colorBundle.EnabledButtonColor;

            // Details
            pair.Value.detailsView.detailsBG.color = colorBundle.MainBGColor;
            pair.Value.detailsView.detailsTitleBg.color = colorBundle.EnabledButtonColor;
            pair.Value.detailsView.detailsTitleBorder.color = colorBundle.JobBorderColor;

            // Automation Details
            var textList = pair.Value.automateDetails.GetComponentsInChildren<Text>();
            for (int i = 0; i < textList.Length; i++)
            {
                textList[i].color = colorBundle.AutomateDetailsTextColor;
            }

            //restores ad hide/unhide color lerp
            pair.Value.transitionAnimator.gameObject.GetComponent<Image>().color =
                new Color(colorBundle.JobBGColor.r, colorBundle.JobBGColor.g, colorBundle.JobBGColor.b, 0f);

            // Worker Indicator
            pair.Value.workerDisplayBg.color = colorBundle.JobWorkerDisplayBG;

            // Worker Indicator Inner View
            pair.Value.workerDisplayInnerBg.color = colorBundle.EnabledButtonColor;

            // Job View Producton Switch Button
            pair.Value.switchButtonBg.color = colorBundle.EnabledButtonColor;
            pair.Value.switchButtonText.color = colorBundle.EnabledButtonTextColor;

            // Job Panel Buttons
            pair.Value.jobButton.enabledBgColor = colorBundle.EnabledButtonColor;
            pair.Value.jobButton.enabledTextColor = colorBundle.EnabledButtonTextColor;

            pair.Value.simplifiedView.SetColor(colorBundle.ResearchTextColor, colorBundle.JobBGColor,
                colorBundle.JobBorderColor);
            pair.Value.jobAdView.SetColor(colorBundle.JobBGColor, colorBundle.JobBorderColor, colorBundle.ResearchTextColor,
                colorBundle.EnabledButtonColor, colorBundle.EnabledButtonTextColor);
            pair.Value.jobAdView.ToggleContrastColors();
            pair.Value.restorationController.enabledColor = colorBundle.EnabledButtonColor;
            pair.Value.restorationController.enabledTextColor = colorBundle.EnabledButtonTextColor;
            pair.Value.upgradeIndicatorsView.SetColor(colorBundle.JobIndicatorBorderColor);
            pair.Value.SetPrestigeColor(colorBundle.ResearchTextColor, colorBundle.PrestigeTotalQuantityColor);
        }

        combatViewController.battleStagesView.SetColors(colorBundle.BattleStageBGColor,
            colorBundle.BattleStageTextColor,
            colorBundle.BattleStageBorderColor, colorBundle.EnabledButtonTextColor, colorBundle.EnabledButtonColor,
            colorBundle.BattleStageDetailsBgColor,
            colorBundle.BattleStageDetailsProgressBgColor, colorBundle.BattleStageDetailsTextColor,
            colorBundle.BattleStageDetailsAltTextColor);
        equipmentViewController.storeView.SetColors(colorBundle.BattleStageBGColor,
            colorBundle.BattleStageTextColor,
            colorBundle.BattleStageBorderColor, colorBundle.EnabledButtonTextColor, colorBundle.EnabledButtonColor,
            colorBundle.BattleStageTextColor, isDarkMode);
        statsViewController.statsView.SetColors(colorBundle.BattleStageBGColor, colorBundle.BattleStageTextColor,
            colorBundle.BattleStageBorderColor, colorBundle.EnabledButtonTextColor, colorBundle.EnabledButtonColor,
            colorBundle.BattleStatsAltTextColor);
        loadoutViewController.SetColor(colorBundle.BattleLoadoutSkillListBgColor,
            colorBundle.BattleLoadoutSkillListBorderColor, colorBundle.EnabledButtonColor);

        notificationPanelView.SetColor(colorBundle.NotificationBGColor, colorBundle.NotificationBorderColor,
            colorBundle.NotificationTextColor);

        return isDarkMode;
    }

    [CommandHandler(Description = "Show SCP Ad")]
    public void ShowSCPAd()
    {
        Debug.Log("Showing SCP ad. Is Ready?");
        if (Advertisement.IsReady())
        {
            Debug.Log("Ad is ready, showing...");
            Advertisement.Show();
        }
        else
        {
            Debug.Log("Ad is not ready.");
        }
    }
}
