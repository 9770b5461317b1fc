/*
 * Drives the repair state of a job panel's details and workers sections. Initialize stores the job
 * and two caller-supplied callbacks, one that attempts an unlock and one that reports whether an
 * unlock is possible now. It then sets the starting visibility from the forceReveal flags and
 * narrows the progress bars when workers are absent or unrevealed. Update polls the job every
 * frame. It toggles the broken masks, recolors the details and worker-upgrade buttons, and calls
 * RevealModule, which widens the layout again the first time workers appear. Update does nothing
 * until Initialize has set job.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Game.Extensions;

public class JobRestorationController : MonoBehaviour
{
    private Job job;

    public GameObject detailsArrow;
    public GameObject brokenMaskTouchArea;
    public GameObject indicators;
    public GameObject detailsBrokenMask;
    public Text detailsBrokenMaskCost;
    public Image detailsBG;
    public Text detailsTextLabel;
    public Text detailsTextCost;
    public GameObject workersBrokenMask;
    public GameObject workersHiddenMask;
    public GameObject workersContainer;
    public Text workersBrokenMaskCost;
    public Image upgradeWorkerButtonBG;
    public Text upgradeWorkerLabelText;
    public Text upgradeWorkerCostText;
    public Color enabledColor;
    public Color disabledColor;
    public Color disabledTextColor;
    public Color enabledTextColor;

    public RectTransform mainProgressTransform;
    public RectTransform subProgressTransform;

    private Action<JobUnlockModule> attemptUnlock;
    private Func<JobUnlockModule, bool> canUnlockModule;
    BoostIndicatorView boostIndicatorView;

    public void Initialize(Job job, Action<JobUnlockModule> attemptUnlock, Func<JobUnlockModule, bool> canUnlockModule, BoostIndicatorView boostIndicator)
    {
        this.job = job;
        this.attemptUnlock = attemptUnlock;
        this.canUnlockModule = canUnlockModule;
        boostIndicatorView = boostIndicator;
		// The hidden mask is on unless workers are force-revealed. RevealModule uses this mask's
		// active state as its guard, so the widening it applies happens at most once.
		workersHiddenMask.SetActive(!job.jobModuleStates[JobUnlockModule.Workers].forceReveal);
        detailsArrow.SetActive(job.jobModuleStates[JobUnlockModule.Details].forceReveal);
        indicators.SetActive(job.jobModuleStates[JobUnlockModule.Details].forceReveal);
        if (job.hasWorkers == false || job.workersRevealed == false)
        {
            workersContainer.SetActive(false);
            // Both bars are divided by 1.8, so a width of 900 becomes 500. RevealModule later
            // multiplies only the sub bar by 1.8 and sets the main bar's right offset instead.
            mainProgressTransform.sizeDelta = new Vector2(mainProgressTransform.sizeDelta.x / 1.8f, mainProgressTransform.sizeDelta.y);
            subProgressTransform.sizeDelta = new Vector2(subProgressTransform.sizeDelta.x / 1.8f, subProgressTransform.sizeDelta.y);

            // These limits are for the narrow layout. RevealModule replaces them with -4.5 and 358
            // when workers are revealed.
            boostIndicator.maxPosX = 498.0f;
            boostIndicator.maxWidth = 495.6f;
        }
        SetText();
    }

    void Update()
    {
        if (job == null)
        {
            return;
        }

        var detailsEnabled = job.IsModuleUnlocked(JobUnlockModule.Details);
        var detailsCanUnlock = canUnlockModule(JobUnlockModule.Details);

        // The touch area over the broken details mask shows only when details are revealed but
        // still locked, and only in Automated or Choice mode.
        if (job.hasDetails && job.detailsRevealed == true && !detailsEnabled &&
            (job.mode == JobPanelMode.Automated || job.mode == JobPanelMode.Choice))
        {
            brokenMaskTouchArea.SetActive(true);
        }
        else
        {
            brokenMaskTouchArea.SetActive(false);
        }

        // Each branch writes only when the current state differs, so colors aren't reassigned
        // every frame. If details are unlocked and the mask is already hidden, control falls
        // through to the color checks.
        if (detailsEnabled && detailsBrokenMask.activeSelf == true)
        {
            detailsBrokenMask.SetActive(false);
        }
        else if (detailsCanUnlock && detailsBG.color != enabledColor)
        {
            detailsBG.color = enabledColor;
            detailsTextLabel.color = enabledTextColor;
            detailsTextCost.color = enabledTextColor;
        }
        else if (!detailsEnabled && !detailsCanUnlock && detailsBG.color != disabledColor)
        {
            detailsBG.color = disabledColor;
            detailsTextLabel.color = disabledTextColor;
            detailsTextCost.color = disabledTextColor;
        }

		var workersEnabled = job.IsModuleUnlocked(JobUnlockModule.Workers);
        var workersCanUnlock = canUnlockModule(JobUnlockModule.Workers);

		// This mirrors the details chain for the worker upgrade button, but hiding the mask also
		// requires the job to have workers.
		if (job.hasWorkers && workersEnabled && workersBrokenMask.activeSelf == true)
        {
            workersBrokenMask.SetActive(false);
        }
 		else if (workersCanUnlock && upgradeWorkerButtonBG.color != enabledColor)
        {
            upgradeWorkerButtonBG.color = enabledColor;
            upgradeWorkerCostText.color = enabledTextColor;
            upgradeWorkerLabelText.color = enabledTextColor;
        }
        else if (!workersEnabled && !workersCanUnlock && upgradeWorkerButtonBG.color != disabledColor)
        {
            upgradeWorkerButtonBG.color = disabledColor;
            upgradeWorkerCostText.color = disabledTextColor;
            upgradeWorkerLabelText.color = disabledTextColor;
        }

        // RevealModule guards itself on widget state, so calling it every frame after the reveal
        // changes nothing.
        if (job.workersRevealed)
        {
            RevealModule(JobRevealModule.Workers);
        }

        if (job.detailsRevealed)
        {
            RevealModule(JobRevealModule.Details);
        }

        // This runs last, so for a job without details it overrides any earlier mask or arrow
        // change made in the same frame.
        if (job.hasDetails == false)
        {
            detailsArrow.SetActive(false);
            detailsBrokenMask.SetActive(true);
        }
    }

	void SetText()
	{
        var details = job.jobModuleStates[JobUnlockModule.Details];
		// The details cost gets a prefix and an upper-cased resource name. The workers cost uses
		// the plain name.
		detailsBrokenMaskCost.text = "COST TO FIX: " + details.cost + "x " + details.resourceName.ToUpper();
        var workers = job.jobModuleStates[JobUnlockModule.Workers];
        workersBrokenMaskCost.text = workers.cost + "x " + workers.resourceName;
	}

    /// <summary>
    /// The int is cast straight to JobUnlockModule, so it must match that enum's numeric values.
    /// SetText runs after the callback so a cost changed by the unlock is re-read.
    /// </summary>
    public void AttemptUnlockModule(int unlockModuleId)
    {
        attemptUnlock((JobUnlockModule)unlockModuleId);
        this.SetText();
    }


    public void RevealModule(JobRevealModule jobRevealModule)
    {
        switch (jobRevealModule)
        {
            case JobRevealModule.Workers:
                if (workersHiddenMask.activeSelf)
                {
                    workersContainer.SetActive(true);
                    // The main bar's right edge is moved to a fixed offset rather than reversing
                    // the 1.8 division applied in Initialize.
                    mainProgressTransform.offsetMax = new Vector2(-155.51f, mainProgressTransform.offsetMax.y);
                    subProgressTransform.sizeDelta = new Vector2(subProgressTransform.sizeDelta.x * 1.8f, subProgressTransform.sizeDelta.y);
                    boostIndicatorView.maxPosX = -4.5f;
                    boostIndicatorView.maxWidth = 358f;

                    workersHiddenMask.SetActive(false);
                    SetText();
                }
                break;

            case JobRevealModule.Details:
                // The arrow's active state marks whether details have been revealed, so this block
                // runs only once.
                if (!detailsArrow.activeSelf)
                {
                    detailsArrow.SetActive(true);
                    indicators.SetActive(true);
                    SetText();
                }
                break;
        }
    }
}
