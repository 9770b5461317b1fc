/*
 * Drives one job's panel in the game UI and keeps its widgets in line with a Job and a shared
 * ResourceCollection. Initialize must run first: it stores the job, the resources, Main and a
 * layout callback, builds one requirement row per non-worker requirement and sizes the details
 * area. It then hands its own methods to child views as callbacks. UpdateJobPanel then refreshes
 * bars, requirement rows, worker buttons, boost visuals and automation readouts, and counts down
 * the click and boost timers. The panel mode picks which widgets are shown; prestige panels take a
 * separate, shorter path through Initialize, UpdateJobPanel, ToggleDetails and ManualJobStart.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// JobPanelView is a view that represents a single job panel. In the current design it contains:
///     - A progress bar for the job's item collection
///     - A workers module
///     - A job start button
/// 
/// Additionally, the job panel can be expanded to reveal a details view that shows:
///     - A progress bar for the job start button
///     - Stats about the job's costs and rewards
///     - Upgrade options for the job
///     - Automation information if the job is automated
///     - Automation rates
/// </summary>
public class JobPanelView : MonoBehaviour 
{

    private const string PROGRESS_LABEL = "Progress";

	/// <summary>
	/// Shows the reward resource's quantity against its cap, with a pending segment for output the
	/// running job will add.
	/// </summary>
	public ProgressBarView mainProgress;
    /// <summary>
    /// Shows the current job cycle's progress as a fraction of 1.
    /// </summary>
    public ProgressBarView jobProgressSmall;

	public JobButtonView jobButton;
	public UpgradeOptionsView upgradeOptions;


    public BoostIndicatorView boostIndicator;
    /// <summary>
    /// Instantiated once per non-worker requirement in Initialize to build the rows under the
    /// details animator.
    /// </summary>
    public GameObject requirementProgressPrefab;

    public GameObject details;
    public Job job;
    /// <summary>
    /// One row per requirement resource, built in Initialize; worker requirements get no row, so
    /// this can hold fewer entries than job.requirements.
    /// </summary>
    private Dictionary<ResourceType, JobDetailsRequirementView> requirementProgresses;
    private ResourceCollection resourceCollection;
    private Main main;
    /// <summary>
    /// Callback from the owner, invoked with false after the details area opens or closes so that
    /// the surrounding panels can be laid out again.
    /// </summary>
    private Action<bool> RecalculatePositions;

    public Text workersQuantityLabel;

    public GameObject mainContainer;

    // Workers Module
    public GameObject workersModule;
    public GameObject addWorkerButton;
    public GameObject removeWorkerButton;

    // Materials Module
    public GameObject materialsLabel;

    // Boosting
    public GameObject boostEffect;

    // Restoration Display
    public JobRestorationController restorationController;

    // Prestige
    public PrestigeViewController prestigeViewController;

    // Refs
    public GamePage gamePage;

    /*
        State
    */

    // Boost
    private float boostAnimTimer = 0.0f;

    // Click Depress Timers 
    private const float CLICK_DEPRESS_INTERVAL = 0.1f;
    /// <summary>
    /// Seconds left in which the add-worker button is held in its disabled colour after a
    /// successful click; set by IncrementWorkers and counted down in UpdateClickTimers.
    /// </summary>
    private float addWorkerClickTimer = 0;
    /// <summary>
    /// Same role as addWorkerClickTimer, for the remove-worker button; set by DecrementWorkers.
    /// </summary>
    private float removeWorkerClickTimer = 0;
    /// <summary>
    /// Button visuals cached in Awake and recoloured in UpdateJobPanel to show whether a click
    /// would succeed.
    /// </summary>
    private Image addWorkerButtonImage;
    private Text addWorkerButtonText;
    private Image removeWorkerButtonImage;
    private Text removeWorkerButtonText;

    // Boost Render Controller Ref
    private CanvasRenderer boostCanvasRenderer;

    // Requirements
    private float prevWorkerQuantity;
    /// <summary>
    /// Worker count and cap recorded at the end of each worker-display step in UpdateJobPanel.
    /// </summary>
    private float prevWorkerCap;

    // Sounds
    private const float PANEL_SOUND_PITCH_VARIANCE = 0.01f;

    /*
        Simplified Job Panel Mode State
    */
    // Mode
    private JobPanelMode panelMode;

    // Job Panel Modes
    public DetailsView detailsView;
    /// <summary>
    /// Shown only in Automated mode by SetMode; Awake hides it first.
    /// </summary>
    public GameObject automateDetails;
    public GameObject switchButton;
    public JobSimplifiedView simplifiedView;
    public JobAdView jobAdView;

    /// <summary>
    /// Set by SetMode to the action the switch button would take next.
    /// </summary>
    public Text jobPanelModeText;
    public Text progressBarItemNameText;
    public Image mainBackgroundImage;
    public Image mainBorderImage;

    /// <summary>
    /// Given the "Animate" trigger on each SwitchMode.
    /// </summary>
    public Animator transitionAnimator;

    // Auto Job View(Main)
    public Text automationRateText;
    /// <summary>
    /// Filled in UpdateJobPanel with the rounded minutes until the reward resource reaches its cap,
    /// or "UNKNOWN".
    /// </summary>
    public Text timeToCapText;
    /// <summary>
    /// Shows the trend text from the production average, or "To Cap:" while that average is
    /// unstable.
    /// </summary>
    public Text timeToCapLabel;

    // Auto Job View(Details)
    public RectTransform detailsBGRectTransform;
    public StatsView statsView;
    public DetailsArrowView detailsArrowView;
    public JobPanelUpgradeIndicatorsView upgradeIndicatorsView;
    /// <summary>
    /// Lamp that summarises requirements: in Manual mode it lights when every requirement is met,
    /// and in Automated mode it follows the job's trend.
    /// </summary>
    public JobPanelTotalRequirementLight totalRequirementLight;
    /// <summary>
    /// Disabled for Simplified and AdJob panels, so those panels have no details tap target.
    /// </summary>
    public GameObject detailsTouchArea;

    // Color Coding
    public Image workerDisplayBg;
    /// <summary>
    /// Colour-coded parts of the worker display and switch button.
    /// </summary>
    public Image workerDisplayInnerBg;
    public Image switchButtonBg;
    public Text switchButtonText;


    /// <summary>
    /// Equal red, green and blue components of 77/255 (about 0.302), a dark grey, used as the
    /// simplified label colour when the job has no custom colour.
    /// </summary>
    private static Color DEFAULT_TEXT_COLOR = new Color(77f/255f, 77f/255f, 77f/255f);

    /// <summary>
    /// Creates a separate boost material for this panel and assigns it to both the CanvasRenderer
    /// and the Image of the boost effect. UpdateJobPanel later drives the material's "_Animate"
    /// value through the cached renderer.
    /// </summary>
    private void Awake()
    {
        Material boostMaterial = new Material(Shader.Find("Unlit/BoostProgressBarShader"));

        CanvasRenderer renderer = boostEffect.GetComponent<CanvasRenderer>();
        renderer.SetMaterial(boostMaterial, null);

        Image image = boostEffect.GetComponent<Image>();
        image.material = boostMaterial;

        // Takes the third Image in the button's hierarchy, counting the button's own Image if it
        // has one. The button therefore needs at least three Images, or this indexing throws.
        addWorkerButtonImage = addWorkerButton.GetComponentsInChildren<Image>()[2];
        addWorkerButtonText = addWorkerButton.GetComponentInChildren<Text>();

        removeWorkerButtonImage = removeWorkerButton.GetComponentsInChildren<Image>()[2];
        removeWorkerButtonText = removeWorkerButton.GetComponentInChildren<Text>();

        // Cached so UpdateJobPanel can reach the boost material without a component lookup on each
        // call.
        boostCanvasRenderer = boostEffect.GetComponent<CanvasRenderer>();

        progressBarItemNameText.gameObject.SetActive(false);

        automateDetails.gameObject.SetActive(false);
        // Unless Initialize has already run, panelMode still holds its default enum value here, so
        // this test sees that default and not the job's mode.
        if (panelMode != JobPanelMode.Prestige)
        { 
            simplifiedView.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Refreshes the stats each time the panel becomes active. Before Initialize, job is null, so
    /// the first enable skips this.
    /// </summary>
    void OnEnable()
    {
        // Display statsView elements when needed
        if (statsView != null && job != null && panelMode != JobPanelMode.Prestige)
        {
            job.RegenerateStatsViewModel(resourceCollection);
            statsView.UpdateView(job.statsViewModel, true);
        }
    }

    void OnDisable()
    {
        // A prestige intent registered by ManualJobStart does not survive the panel being hidden.
        if(panelMode == JobPanelMode.Prestige && prestigeViewController != null)
        {
            prestigeViewController.ResetPrestigeIntent();
        }
    }


    /// <summary>
    /// Initialize the job panel view with the supplied job.
    /// </summary>
    /// <param name="job">Job.</param>
	public void Initialize(Job job, ResourceCollection resourceCollection, Action<bool> RecalculatePositions, Main main, GamePage gamePage)
    {
        // Created before anything else so UpdateJobPanel's requirement loop always has a
        // dictionary to walk, even when it holds no entries.
        this.requirementProgresses = new Dictionary<ResourceType, JobDetailsRequirementView>();
        this.main = main;
        this.job = job;
        this.resourceCollection = resourceCollection;
        this.RecalculatePositions = RecalculatePositions;
        this.gamePage = gamePage;
        // The panel mode starts as the job's stored mode; SwitchMode writes changes back to
        // job.mode.
        this.panelMode = job.mode;

        upgradeOptions.Initialize(job, this.resourceCollection);

        // Main progress initialization (no details)
        this.mainProgress.Initialize(job.Name);

        // The restoration controller gets this panel's unlock methods as callbacks, so module
        // unlocks go through AttemptUnlockModule and CanUnlockModule.
        this.restorationController.Initialize(job, AttemptUnlockModule, CanUnlockModule, boostIndicator);

        // Collapsed Indicator Set
        detailsArrowView.Initialize(SetCollapsedIndicatorStatus);

        // Boost init (no details)
        if(this.panelMode == JobPanelMode.Prestige && prestigeViewController != null)
        {
            // Prestige panels gate the button with CanDoPrestigeJob rather than the job's own
            // resource checks.
            this.jobButton.Initialize(job.Name, CanDoPrestigeJob, CanBoost, AttemptBoost, job.InBoostTarget);
            this.jobButton.useDepressTimer = true;
            
            // The last argument reads the prestige bonus resource and truncates it to an int with
            // a cast, so 2.9 becomes 2.
            this.prestigeViewController.Initialize(
                main.GetNextPrestigeLevel(), 
                main.GetPrestigeEffect(), 
                main.GetNextPrestigeEffect(), 
                main.GetNextPrestigeBonus(),
                main.GetNextTotalPrestigeEffect(), 
                (int)this.resourceCollection[ReferenceDataManager.prestigeBonus]
                );

            // This early return skips the requirement rows, details sizing, stats view,
            // UpdateJobPanel and SetMode, so prestige panels keep whatever layout the prefab has.
            this.simplifiedView.Initialize("Total Active Job Speed Bonus:", main.GetTotalSpeedBoostMultiplier());

            details.SetActive(false);
            simplifiedView.gameObject.SetActive(true);
            return;
        }
        else
        {
            jobButton.Initialize(job.Name, CanDoJob, CanBoost, AttemptBoost, job.InBoostTarget);

             // Boost indicator initialization
            float[] userBoost = job.boostData.CurrentBoost();        

            // The first element of the boost pair is passed first to the indicator and the second
            // element second.
            this.boostIndicator.Initialize(userBoost[0], userBoost[1]);
            // The indicator stays hidden while the job has no boost type or the boost is still
            // locked; UpdateJobPanel shows it again once boostUnlocked becomes true.
            if (job.boostData.type == JobBoostType.None || !job.boostUnlocked)
            {
                this.boostIndicator.gameObject.SetActive(false);
            }
        }

        float additionalHeight = 0;

        // Materials row offset
        if (job.requirements.Count > 0)
        {
            // Its absolute value, 46, is added below to row positions, details height and
            // background height whenever at least one requirement exists.
            additionalHeight = -46;
            materialsLabel.SetActive(true);
        }

        // The loop index counts every requirement, workers included, so a skipped Worker entry
        // still uses up one row slot in the position formula.
        for (int i = 0; i < job.requirements.Count; i++)
        {
            JobRequirement requirement = job.requirements[i];

            // Worker requirements are handled by the workers module and get no row here.
            if (requirement.Resource == ResourceType.Worker)
            {
                continue;
            }

            // Instantiate the job requirement view and register it
            GameObject requirementProgressGO = Instantiate(this.requirementProgressPrefab);

            JobDetailsRequirementView requirementProgressView = requirementProgressGO.GetComponent<JobDetailsRequirementView>();
            // Add throws if two requirements name the same resource, so each requirement resource
            // must appear only once in job.requirements.
            requirementProgresses.Add(requirement.Resource, requirementProgressView);

            // Requirement progress initialize       
            requirementProgressView.Initialize(ReferenceDataManager.GetNameForItem(requirement.Resource), requirement.Quantity);

            // Prepare and organize the view
            requirementProgressGO.transform.SetParent(details.GetComponent<DetailsView>().animator.gameObject.transform, false);
            RectTransform rt = (RectTransform)requirementProgressGO.transform;
            // Row i moves down by 42 for each earlier slot. With requirements present, its y
            // becomes the prefab y + 46 - 300 - 42*i; for i = 1 that is the prefab y - 296.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + Mathf.Abs(additionalHeight) + -300f + (i * -42f));
        }

        // Update progress bar item name label value
        progressBarItemNameText.text = ReferenceDataManager.GetNameForItem(job.reward.Resource);

        // Update Details height
        RectTransform detailsRectTransform = (RectTransform)details.transform;

        // Grows from the current size: with 3 requirements the height rises by 3*53 + 46 = 205. A
        // second Initialize call would add this again.
        detailsRectTransform.sizeDelta = new Vector2(detailsRectTransform.sizeDelta.x, detailsRectTransform.sizeDelta.y + (job.requirements.Count * 53) + Mathf.Abs(additionalHeight));

        // Update detail background
        detailsBGRectTransform.sizeDelta = new Vector2(detailsBGRectTransform.sizeDelta.x, detailsBGRectTransform.sizeDelta.y + (job.requirements.Count * 49) + Mathf.Abs(additionalHeight));

        // Init stats view
        statsView.Initialize(job.statsViewModel);

        // Upgrade indicator view init
        upgradeIndicatorsView.Initialize(job, this.resourceCollection);

        // Total Requirement Indicator init
        totalRequirementLight.Initialize();

        // Set up the view correctly
        UpdateJobPanel();

        // Ensure that the details are not visible on creation
        this.details.SetActive(false);

        // Give the AdJob panel Initialize access to certain methods
        if (this.panelMode == JobPanelMode.AdJob)
        {
            // Ad panels receive Main's ad and time-acceleration methods as delegates, not a
            // reference to Main.
            this.jobAdView.Initialize(this.main.TriggerTimeAcceleration, this.main.IsAdReady, this.main.CheckForReadyAds);
        }

        // Runs after UpdateJobPanel. In Manual mode this unassigns every worker from the job and
        // resets its production average.
        this.SetMode();

        // Set simplified view
        if (this.panelMode == JobPanelMode.Simplified)
        {
            // Starts at the grey default and is replaced only by the Simplified mode's custom
            // colour choice below.
            Color labelColor = DEFAULT_TEXT_COLOR;

            switch (this.job.colorData.customColorMode)
            {
                case JobCustomColorMode.None:
                    break;
                case JobCustomColorMode.Simple:
                    labelColor = this.job.colorData.simple;
                    break;
                case JobCustomColorMode.Complex:
                    labelColor = this.job.colorData.complexText;
                    break;
                default:
                    break;
            }

            // The simplified view shows the job name and the current amount of its reward
            // resource.
            this.simplifiedView.Initialize(this.job.Name, resourceCollection[this.job.reward.Resource], labelColor);
        }

        // Custom Color code
        if (this.job.colorData.customColorMode != JobCustomColorMode.None)
        {
            // Simple mode recolours only the main fill. Complex mode recolours every part of the
            // main bar and the item label, and swaps their materials.
            switch (this.job.colorData.customColorMode)
            {
                case JobCustomColorMode.Simple:
                    this.mainProgress.defaultFillColor = this.job.colorData.simple;
                    this.mainProgress.fillImage.color = this.job.colorData.simple;
                    break;
                case JobCustomColorMode.Complex:
                    // Main progress bar
                    this.mainProgress.defaultFillColor = this.job.colorData.complexProgressFill;
                    this.mainProgress.fillImage.color = this.job.colorData.complexProgressFill;
                    this.mainProgress.nextFillImage.color = this.job.colorData.complexProgressFill;
                    this.mainProgress.borderImage.color = this.job.colorData.complexProgressBorder;
                    this.mainProgress.bgImage.color = this.job.colorData.complexProgressBG;
                    this.mainProgress.quantity.color = this.job.colorData.complexText;
                    // Removes the quantity text's special material and switches the item label to
                    // the bar's default material, so both labels render with the complex text
                    // colour.
                    this.mainProgress.RemoveTextMaterial();

                    // Item name label
                    progressBarItemNameText.color = this.job.colorData.complexText;
                    progressBarItemNameText.material = this.mainProgress.defaultMaterial;
                    break;
            }
        }

        
    }

    /// <summary>
    /// Updates the job panel's view with the variables of the job
    /// </summary>
    public void UpdateJobPanel() 
    {
        // Prestige panels refresh only the prestige numbers and total speed bonus, and keep the
        // requirement lamp hidden. The return means click timers and boost timers are not counted
        // down for them.
        if (this.panelMode == JobPanelMode.Prestige && this.prestigeViewController != null)
        {
            if (this.totalRequirementLight.gameObject.activeSelf)
            {
                this.totalRequirementLight.gameObject.SetActive(false);
            }

            this.prestigeViewController.UpdateView(
                main.GetPrestigeEffect(), 
                main.GetNextPrestigeEffect(), 
                main.GetNextPrestigeBonus(), 
                main.GetNextTotalPrestigeEffect(), 
                (int)this.resourceCollection[ReferenceDataManager.prestigeBonus]
            );

            this.simplifiedView.PrestigeUpdateView(main.GetTotalSpeedBoostMultiplier());

            return;
        }
        JobReward reward = job.reward;

		// Quantity calculation
		float progress = job.GetProgress();

        // Worker rewards add Main.assignedWorkers to the idle count, so the bar counts every
        // worker, not only idle ones.
        float quantity = reward.Resource == ResourceType.Worker ? resourceCollection[reward.Resource] + Main.assignedWorkers : resourceCollection[reward.Resource];
        mainProgress.UpdateProgressBar(quantity, job.GetItemCap(resourceCollection));

		// Progress calculations
        mainProgress.UpdatePendingProgressBar(progress > 0 ? quantity + job.GetProductionOutput() : quantity, job.GetItemCap(resourceCollection), progress <= 0);
        // Progress is already a 0 to 1 fraction, so the maximum is 1.
        jobProgressSmall.UpdateProgressBar(progress, 1);
        jobProgressSmall.nextFillImage.gameObject.SetActive(false);

        // Starts true, so with no requirement rows the manual lamp shows every requirement as met.
        bool allRequirementsMet = true;
        foreach (KeyValuePair<ResourceType, JobDetailsRequirementView> kvp in requirementProgresses)
        {
            bool requirementAvailable;
            bool inHalt = false;
            string requirementText;

            if(job.mode == JobPanelMode.Automated)
            {
                // requirementsDict maps a resource to its index in the job's availability arrays;
                // automated and manual modes use different arrays.
                requirementAvailable = job.automationRequirementAvailable[job.requirementsDict[kvp.Key]];
                allRequirementsMet = requirementAvailable && allRequirementsMet;

                // Apply speed boost factor
                requirementText = Math.Round((Main.SpeedBoostEnabled ? Main.SPEED_BOOST_FACTOR : 1.0f) * job.AutomationResourceRequirement(resourceCollection, kvp.Value.requirementQuantity), 2) + "/s";
            }
            else
            {
                requirementAvailable = job.manualRequirementAvailable[job.requirementsDict[kvp.Key]];
                allRequirementsMet = requirementAvailable && allRequirementsMet;
                requirementText = kvp.Value.requirementQuantity.ToString();
            }

            // An automated job with no workers marks every requirement row as halted.
            if(job.mode == JobPanelMode.Automated && job.Workers <= 0)
            {
                inHalt = true;
            }

            kvp.Value.UpdateView(
                requirementText,
                requirementAvailable,
                inHalt
            );
        }
        
		// Adjust worker display
        float wQty = job.Workers;
        float wCap = job.GetWorkerCap();

        if(job.mode == JobPanelMode.Automated)
        {
            // JobTrend.None resets the lamp; any other trend lights it, with Increasing as the
            // true case.
            if(job.jobTrend == JobTrend.None)
            {
                totalRequirementLight.Reset();
            }
            else
            {
                totalRequirementLight.UpdateView(job.jobTrend == JobTrend.Increasing);
            }
        }
        else
        {
            totalRequirementLight.UpdateView(allRequirementsMet);
        }

        workersQuantityLabel.text = job.Workers + "/" + job.GetWorkerCap();

        prevWorkerQuantity = wQty;
        prevWorkerCap = wCap;

		// Worker Module State Update
        bool availableWorkers = main.GetAvailableWorkers() > 0 && job.CanAssignWorker();

        // Add worker button
        if (availableWorkers && addWorkerButtonImage.color != this.restorationController.enabledColor && addWorkerClickTimer <= 0)
        {  
            addWorkerButtonImage.color = this.restorationController.enabledColor;
            addWorkerButtonText.color = this.restorationController.enabledTextColor;
        }
        else if ((!availableWorkers && addWorkerButtonImage.color != this.restorationController.disabledColor) || addWorkerClickTimer > 0)
        {
            addWorkerButtonImage.color = this.restorationController.disabledColor;
            addWorkerButtonText.color = this.restorationController.disabledTextColor;
        }
        
        // Remove worker button
        if (job.workers > 0 && removeWorkerButtonImage.color != this.restorationController.enabledColor && removeWorkerClickTimer <= 0)
        {  
            removeWorkerButtonImage.color = this.restorationController.enabledColor;
            removeWorkerButtonText.color = this.restorationController.enabledTextColor;
        }
        else if ((job.workers <= 0 && removeWorkerButtonImage.color != this.restorationController.disabledColor) || removeWorkerClickTimer > 0)
        {
            removeWorkerButtonImage.color = this.restorationController.disabledColor;
            removeWorkerButtonText.color = this.restorationController.disabledTextColor;
        }
        float[] boostIndicatorFill = job.GetBoostIndicator();
        // The indicator is reinitialised with fresh fill values on each update. This code only
        // ever shows it, never hides it again.
        boostIndicator.Initialize(boostIndicatorFill[0], boostIndicatorFill[1]);
        if (job.boostUnlocked && !boostIndicator.gameObject.activeSelf)
        {
            boostIndicator.gameObject.SetActive(true);
        }

        // Job start button UI
        bool boostReady = job.CanBoost() && job.InBoostTarget();

        // The label reads "Boost!" while a boost is possible and inside its target, and reverts to
        // the job name otherwise; comparing the text first avoids rewriting it on each call.
        if(boostReady && jobButton.label.text == job.Name)
        {
            jobButton.label.text = "Boost!";
        }
        else if(!boostReady && jobButton.label.text != job.Name)
        {
            jobButton.label.text = job.Name;
        }

        // Boost effect
        if(boostCanvasRenderer != null)
        {
            Material boostRenderMaterial = boostCanvasRenderer.GetMaterial();
            if(boostRenderMaterial != null)
            {
               // Passes the remaining boost animation time, which starts at 0.8 in AttemptBoost,
               // to the shader's "_Animate" property.
               boostRenderMaterial.SetFloat("_Animate", boostAnimTimer);
            }
        }

        // Time.deltaTime is subtracted on each call, so this and the click timers track seconds
        // only if UpdateJobPanel runs once per frame. Once the value reaches zero the effect is
        // hidden on every later call, and the value keeps falling below zero.
        boostAnimTimer -= Time.deltaTime;
        if(boostAnimTimer <= 0.0f)
        {
            this.boostEffect.SetActive(false);
        }

        // Automation rate updates
        automationRateText.text = Math.Round(job.productionAverage.GetAverage(), 2) + "/s";

        // An unstable average replaces the rate with "UNSTABLE".
        if(job.productionAverage.IsUnstable())
        {
            automationRateText.text = "UNSTABLE";
        }

        // Time to cap updates
        string trendString;
        float itemCap = resourceCollection.GetResourceCap(job.reward.Resource);
        // Room left below the cap; for example, a cap of 100 with 40 held gives 60.
        float netCap = itemCap - resourceCollection[job.reward.Resource];
        // Rounded to one decimal. The out parameter returns the trend text used for the label
        // below.
        double timeToCapDouble = Math.Round(job.productionAverage.GetTimeToCap(resourceCollection[job.reward.Resource], netCap, out trendString), 1);

        // Infinity, NaN or an unstable average show "UNKNOWN" instead of a minute count.
        timeToCapText.text = Double.IsInfinity(timeToCapDouble) || Double.IsNaN(timeToCapDouble) || job.productionAverage.IsUnstable() ? "UNKNOWN" : timeToCapDouble + "min";
        // Trend updates
        timeToCapLabel.text = job.productionAverage.IsUnstable() ? "To Cap:" : trendString;

        // Stats View Update
        statsView.UpdateView(job.statsViewModel, false);

        // Update simplified view
        if(this.panelMode == JobPanelMode.Simplified)
        {
            this.simplifiedView.UpdateView(
                this.resourceCollection[this.job.reward.Resource]
            );

            // The lamp is hidden on every update because SetCollapsedIndicatorStatus can turn it
            // back on when the details arrow changes.
            if(this.totalRequirementLight.gameObject.activeSelf)
            {
                this.totalRequirementLight.gameObject.SetActive(false);
            }
        }

        if(this.panelMode == JobPanelMode.AdJob)
        {
            // Ad panels show the global speed boost recharge timer against its full recharge
            // length.
            this.jobAdView.UpdateView(Main.speedBoostRechargeTimer, Main.SPEED_BOOST_RECHARGE);
        }

        // Upgrade Indicators View
        upgradeIndicatorsView.UpdateView(this.job, this.resourceCollection);

        // Update click timers
        UpdateClickTimers();
    }

    /// <summary>
    /// Collapses or cascades the details for the job's stats and upgrade options
    /// </summary>
    public void ToggleDetails() 
    {
        // Details open only once the Details module is unlocked or the job's details are already
        // revealed.
        if(!job.jobModuleStates[JobUnlockModule.Details].unlocked && !job.detailsRevealed)
        {
            return;
        }

        // Read before CollapseAllDetailsPanels so the toggle is based on this panel's state before
        // the collapse.
        bool showDetails = !details.gameObject.activeSelf;

        // Other details panels on the same page and production tab are closed, then this one is
        // set to the new state.
        main.CollapseAllDetailsPanels(this.gamePage, job.productionTab);
        details.SetActive(showDetails);

        if(this.panelMode == JobPanelMode.Prestige && prestigeViewController != null)
        {
            // Prestige panels only animate and relayout when opening, offset their total view, and
            // play the sound; they skip the stats refresh and the automation check below.
            if(showDetails)
            {
                details.GetComponent<DetailsView>().Animate();
                RecalculatePositions(false);
            }

            this.prestigeViewController.OffsetSimplifiedTotalView(!showDetails);

            // Closing plays "ClickSound" and opening plays "PanelOpen", each with a pitch variance
            // of 0.01.
            AudioController.PlayAndDestroy(!showDetails ? "ClickSound" : "PanelOpen", PANEL_SOUND_PITCH_VARIANCE, 1.0f);

            return;
        }

        if (showDetails)
        {
            details.GetComponent<DetailsView>().Animate();

            // Stat visibility is recomputed before the stats view is redrawn in full, so newly
            // relevant stats show when the panel opens.
            job.RefreshStatVisbility(resourceCollection);
            this.statsView.UpdateView(job.statsViewModel, true);

            this.upgradeOptions.ResetUpgradeScrollPosition();
        }

        // Every toggle, open or close, lets Main start the job's hum when the job can currently
        // automate.
        if (this.job.CanAutomateJob(this.resourceCollection, Time.deltaTime))
        {
            this.main.ChangeHumControl(this.job, true);
        }

        // Called after the details object has changed state so layout uses its new height.
        RecalculatePositions(false);

        // Play sound
        AudioController.PlayAndDestroy(!showDetails ? "ClickSound" : "PanelOpen", PANEL_SOUND_PITCH_VARIANCE, 1.0f);

    }

    /// <summary>
    /// Ignored until the Workers module is unlocked.
    /// </summary>
    public void SwitchMode()
    {
        if(!job.IsModuleUnlocked(JobUnlockModule.Workers))
        {
            return;
        }

        // Toggle panel mode
        panelMode = (JobPanelMode)(((int)this.panelMode + 1) % 2);

        // Play sounds and animations
        AudioController.PlaySound("ClickSound", false);
        transitionAnimator.SetTrigger("Animate");

        // Update job's panel mode
        this.job.mode = this.panelMode;
        // The hum is stopped on every switch; ToggleDetails can restart it.
        this.job.StopHum();

        SetMode();
    }

    /// <summary>
    /// Applies the widget layout for the current mode. Prestige has no case here, so this method
    /// changes nothing for it.
    /// </summary>
    private void SetMode()
    {
        RectTransform mainProgressRT = (RectTransform)mainProgress.transform;
        switch (this.panelMode)
        {
            case JobPanelMode.Automated:
                workersModule.gameObject.SetActive(true);
                jobButton.gameObject.SetActive(false);
                jobProgressSmall.gameObject.SetActive(false);

               
                // Moves the main bar's left edge to x = 220 to make room for the workers module;
                // Manual mode uses 162.4 instead.
                mainProgressRT.offsetMin = new Vector2(220f, mainProgressRT.offsetMin.y);
                jobPanelModeText.text = "DISABLE\nAUTOMATION";

                progressBarItemNameText.gameObject.SetActive(true);

                automateDetails.gameObject.SetActive(true);
                detailsTouchArea.gameObject.SetActive(true);
                break;
            case JobPanelMode.Manual:
                workersModule.gameObject.SetActive(false);
                jobButton.gameObject.SetActive(true);
                jobProgressSmall.gameObject.SetActive(true);

                mainProgressRT.offsetMin = new Vector2(162.4f, mainProgressRT.offsetMin.y);
                jobPanelModeText.text = "ENABLE\nAUTOMATION";

                progressBarItemNameText.gameObject.SetActive(false);

                automateDetails.gameObject.SetActive(false);

                // Un-assign all workers
                main.UpdateAvailableWorkers(job.workers);
                job.UpdateWorkers(-job.workers, resourceCollection);

                // Reset average production tracker
                job.productionAverage.Reset();

                detailsTouchArea.gameObject.SetActive(true);
                break;
            case JobPanelMode.Simplified:
                simplifiedView.gameObject.SetActive(true);

                workersModule.gameObject.SetActive(false);
                jobButton.gameObject.SetActive(false);
                jobProgressSmall.gameObject.SetActive(false);
                progressBarItemNameText.gameObject.SetActive(false);
                automateDetails.gameObject.SetActive(false);

                // Simplified and AdJob panels hide the whole main container and the details
                // controls, leaving only their own view.
                mainContainer.gameObject.SetActive(false);

                detailsArrowView.gameObject.SetActive(false);
                switchButton.gameObject.SetActive(false);
                detailsTouchArea.gameObject.SetActive(false);
                break;
            case JobPanelMode.AdJob:

                jobAdView.gameObject.SetActive(true);

                simplifiedView.gameObject.SetActive(false);

                workersModule.gameObject.SetActive(false);
                jobButton.gameObject.SetActive(false);
                jobProgressSmall.gameObject.SetActive(false);
                progressBarItemNameText.gameObject.SetActive(false);
                automateDetails.gameObject.SetActive(false);

                mainContainer.gameObject.SetActive(false);

                detailsArrowView.gameObject.SetActive(false);
                switchButton.gameObject.SetActive(false);
                detailsTouchArea.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Collapses the details panel for this job
    /// </summary>
    public void CollapseDetails() 
    {
        // Closes without a sound or a RecalculatePositions call, unlike ToggleDetails.
        if(details.gameObject.activeSelf)
        {
            details.SetActive(false);
        }
    }

    /// <summary>
    /// Increments the job's number of assigned workers, and plays acquire sound
    /// </summary>
    public void IncrementWorkers(Animator animator) 
    {
        // A worker is moved only when Main has an idle worker and the job can take one; the pool
        // is decremented before the job is incremented.
        float availableWorkers = main.GetAvailableWorkers();
        bool workerCheck = availableWorkers > 0;
        bool jobCheck = job.CanAssignWorker(); 

        if (workerCheck && jobCheck)
        {
            main.UpdateAvailableWorkers(-1);
            job.UpdateWorkers(1, resourceCollection);

            AudioController.PlaySoundFromSet("ClickSound");
            AudioController.PlaySoundFromSet("WorkerAdd");
            
            // Holds the add button in its disabled colour for 0.1 s as click feedback.
            addWorkerClickTimer = CLICK_DEPRESS_INTERVAL;
        }
        else 
        {
            animator.SetTrigger("Shake");
            AudioController.PlaySound("RejectWorker", false);
            // When both checks fail, the message about idle workers is shown, because the idle
            // worker check is tested first.
            PlayWorkerRejectionAnimation(!workerCheck ? "NO AVAILABLE IDLE WORKERS TO ASSIGN" : "CANNOT ASSIGN WORKER - JOB WORKER CAP REACHED");
        }
    }

    /// <summary>
    /// Plays the error animation and displays a message on the JobIndicatorArrow
    /// </summary>
    /// <param name="message">Message.</param>
    public void PlayWorkerRejectionAnimation(string message)
    {
        // With details closed the message goes on the arrow. With details open, the worker cap
        // stat is animated only when idle workers exist, since then the cap is what blocked the
        // click.
        if(!details.activeSelf)
        {
            detailsArrowView.PlayErrorAnimation(message, main.isDarkMode);
        }
        else
        {
            if(main.GetAvailableWorkers() > 0)
            {
                statsView.stats[JobStatType.WorkerCap].AnimateStat(true);
            }
        }
    }

    /// <summary>
    /// Moves one worker from the job back to Main's idle pool, or shakes the given animator and
    /// shows a message when the job has none.
    /// </summary>
    public void DecrementWorkers(Animator animator) 
    {

        // Decrement a worker from the job and increment
		if (job.Workers > 0) 
        {
			main.UpdateAvailableWorkers (1);
            job.UpdateWorkers(-1, resourceCollection);
            
            // play sound
            AudioController.PlaySound("WorkerRemove", false);

            removeWorkerClickTimer = CLICK_DEPRESS_INTERVAL;
        }
        else
        {
            animator.SetTrigger("Shake");
            AudioController.PlaySound("RejectWorker", false);
            PlayWorkerRejectionAnimation("NO WORKERS AVAILABLE TO UNASSIGN");
        }

        // Runs after either branch, so the production average is also reset when a removal is
        // rejected on a job that already has no workers.
        if(job.Workers == 0)
        {
            job.productionAverage.Reset();
        }
    }

    // Start a job
    public void ManualJobStart() 
    { 
        AudioController.PlaySound("StartJob", false);
        AudioController.PlaySound("ClickSound", false);

        // Prestige clicks register an intent and open the details. main.AttemptPrestige runs only
        // once the controller reports the prestige as confirmed.
        if(panelMode == JobPanelMode.Prestige && prestigeViewController != null)
        {
            this.prestigeViewController.RegisterPrestigeIntent();
            if(!this.details.activeSelf)
            {
                ToggleDetails();
            }

            // If prestige is confirmed, attempt prestige
            if(this.prestigeViewController.IsPrestigeConfirmed())
            {
                this.main.AttemptPrestige();
            }

            return;
        }

        // Non-prestige jobs are started through Main, identified by their reward resource.
        main.JobIntent(job.reward.Resource);
    }

    /// <summary>
    /// Plays the error animation on the JobIndicatorArrow view
    /// </summary>
    /// <param name="message">Message.</param>
    public void PlayInsufficientResourceAnimation(string message)
    {
        AudioController.PlaySound("RejectWorker", false);
        // With details closed the message goes on the arrow. With details open, the item cap stat
        // is animated only when the reward resource is at or above its cap.
        if(!details.activeSelf)
        {
            this.detailsArrowView.PlayErrorAnimation(message, main.isDarkMode);
        }
        else
        {
            // Check for cap
            if(resourceCollection[job.reward.Resource] >= resourceCollection.GetResourceCap(job.reward.Resource))
            {
                statsView.stats[JobStatType.ItemCap].AnimateStat(true);
            }
        }
    }

    /// <summary>
    /// Fetch Job's current status and job start button response for it
    /// </summary>
    public JobAttemptStatus CanDoJob()
    {
        return job.CanDoJob(this.resourceCollection);
    }

    public JobAttemptStatus CanDoPrestigeJob()
    {
        // A prestige is allowed once any lifetime amount of the prestige requirement resource
        // exists; a total of 0 denies it.
        return this.resourceCollection.GetLifetimeResourceQuantity(ReferenceDataManager.prestigeRequirement) > 0 ? JobAttemptStatus.Prestige : JobAttemptStatus.PrestigeDeniedByAffordability;
    }

    public bool CanBoost()
    {
        return job.CanBoost();
    }

    public bool AttemptBoost()
    {
        // On success, the boost effect is shown, the small bar's shader timer is set to 1.0 and
        // the boost animation timer to 0.8 seconds, which UpdateJobPanel counts down.
        bool boosted = job.AttemptBoost();

        if(boosted)
        {
            boostEffect.SetActive(true);
            this.jobProgressSmall.shaderAnimTimer = 1.0f;
            boostAnimTimer = 0.8f;
        }

        return boosted;
    }

    public void AttemptUnlockModule(JobUnlockModule unlockModule)
    {
        AudioController.PlaySound("ClickSound", false);

        // A click sound plays before the unlock attempt, whatever its result.
        job.UnlockModule(unlockModule, resourceCollection);
    }

    public bool CanUnlockModule(JobUnlockModule unlockModule)
    {
        return job.CanUnlockModule(unlockModule, resourceCollection);
    }

    /// <summary>
    /// Sets the collapsed indicator view status
    /// </summary>
    /// <param name="status"></param>
    public void SetCollapsedIndicatorStatus(bool status)
    {
        // Callback given to detailsArrowView; it shows or hides the upgrade indicators and the
        // requirement lamp, except on prestige panels.
        if(this.panelMode != JobPanelMode.Prestige)
        {
            this.upgradeIndicatorsView.gameObject.SetActive(status);
            this.totalRequirementLight.gameObject.SetActive(status);
        }
    }

    /// <summary>
    /// Sets the prestige color
    /// </summary>
    /// <param name="textColor"></param>
    /// <param name="prestigeTotal"></param>
    public void SetPrestigeColor(Color textColor, Color prestigeTotal)
    {
        if(this.prestigeViewController != null)
        {
            // Inverts the flag on every call, so two calls restore its earlier value.
            this.prestigeViewController.contrastColors = !this.prestigeViewController.contrastColors;
            this.prestigeViewController.mainNextBonus.color = textColor;
            this.prestigeViewController.mainCurrentBonus.color = prestigeTotal;

            this.prestigeViewController.positiveColor = prestigeTotal;

            this.prestigeViewController.mainCurrentLabel.color = textColor;
            this.prestigeViewController.mainNextLabel.color = textColor;

            // The prestige total colour is also used as the positive colour and the simplified
            // quantity colour.
            this.simplifiedView.resourceQuantity.color = prestigeTotal;
        }
    }

    /// <summary>
    /// Each timer is reduced only while it is positive, so it stops at the first value at or below
    /// zero.
    /// </summary>
    private void UpdateClickTimers()
    {
        if(addWorkerClickTimer > 0)
        {
            addWorkerClickTimer -= Time.deltaTime;
        }

        if(removeWorkerClickTimer > 0)
        {
            removeWorkerClickTimer -= Time.deltaTime;
        }
    }
}
