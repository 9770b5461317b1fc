/*
 * Runs a job button that polls its callbacks every frame to decide whether it is clickable and how
 * it is colored. On click it either starts a job, attempts a boost or plays a failure message.
 * Initialize stores the four callbacks and the Animator, and Update returns early until Initialize
 * has run. When useDepressTimer is set, a manual start locks the button for two seconds: Update
 * counts clickTimer down and skips polling, then restores the colors through ToggleButtonStatus.
 * canClick, which Update sets, gates the start and boost actions in OnClick but not the failure
 * messages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class JobButtonView : MonoBehaviour {

   public Color enabledBgColor = Color.white;

   public Color enabledTextColor = new Color(65/255f, 65/255f, 65/255f);

   public Color defaultDarkColor;

   public Text label;

   public Image BG;

   public JobPanelView jobPanelView;

   public Image boostBG;

   /// <summary>
   /// Written only in Update. While it is false, OnClick still plays failure messages but neither
   /// starts a job nor boosts.
   /// </summary>
   private bool canClick;

   private Func<JobAttemptStatus> canDoJob;

   private Func<bool> canBoost;

   private Func<bool> attemptBoost;

   private Func<bool> inBoostTarget;

   private Animator animator;

   /// <summary>
   /// Seconds the button stays locked after a manual start when useDepressTimer is set.
   /// </summary>
   private const float CLICK_DEPRESS_INTERVAL = 2f;

   public bool useDepressTimer;

   /// <summary>
   /// Counts down in Update, and any value above zero counts as active.
   /// </summary>
   protected float clickTimer;

   public void Initialize(string label, Func<JobAttemptStatus> canDoJob, Func<bool> canBoost, Func<bool> attemptBoost, Func<bool> inBoostTarget) {
      this.canDoJob = canDoJob;
      this.canBoost = canBoost;
      this.attemptBoost = attemptBoost;
      this.inBoostTarget = inBoostTarget;
      this.label.text = label;

      animator = GetComponent<Animator>();
   }

   protected virtual bool ClickTimerActive {
      get { return clickTimer > 0f; }
   }

   /// <summary>
   /// Here the button counts as disabled only while the click timer runs; subclasses may override
   /// this.
   /// </summary>
   protected virtual bool IsDisabled {
      get { return ClickTimerActive; }
   }

   private void Update () {
      if (canDoJob == null) {
         return;
      }

      // While locked, polling is skipped so the colors from ToggleButtonStatus stay in place. On
      // the frame the timer reaches zero or below, colors are restored and clicking is re-enabled;
      // at 60 fps, two seconds is about 120 frames.
      if (useDepressTimer && ClickTimerActive) {
         clickTimer -= Time.deltaTime;
         canClick = false;
         if (!ClickTimerActive) {
            ToggleButtonStatus();
            canClick = true;
         }
         return;
      }

      bool canboost = canBoost.Invoke();
      JobAttemptStatus attemptStatus = canDoJob.Invoke();

      // The button is enabled when the job can start now or when a boost is possible.
      bool enabled = attemptStatus == JobAttemptStatus.Available || canboost;
      if (enabled) {
         canClick = true;
         BG.color = enabledBgColor;
         label.color = enabledTextColor;
      } else if (!enabled) {
         BG.color = defaultDarkColor;
         label.color = Color.white;
         canClick = false;
      }

      // When only a boost is possible, the boost highlight shows if inBoostTarget is true.
      // Otherwise the button is greyed, but canClick stays true from above, so a click still
      // attempts a boost.
      if (canboost && attemptStatus != JobAttemptStatus.Available && inBoostTarget.Invoke()) {
         boostBG.gameObject.SetActive(true);
      } else if (canboost && attemptStatus != JobAttemptStatus.Available) {
         BG.color = Color.grey;
         label.color = Color.white;
         boostBG.gameObject.SetActive(false);
      } else {
         boostBG.gameObject.SetActive(false);
      }
   }

   public void OnClick() {
      JobAttemptStatus attemptStatus = canDoJob.Invoke();
      // These messages play before the canClick gate, so they appear even on a non-clickable
      // button.
      if (attemptStatus == JobAttemptStatus.NoResources) {
         jobPanelView.PlayInsufficientResourceAnimation("INSUFFICIENT MATERIALS - EXPAND PANEL TO VIEW REQUIREMENTS");
      }

      if (attemptStatus == JobAttemptStatus.AtCap) {
         jobPanelView.PlayInsufficientResourceAnimation("ITEM CAP REACHED - JOB ATTEMPT FAILED");
      }

      if (attemptStatus == JobAttemptStatus.PrestigeFail) {
         string requirement = ReferenceDataManager.GetNameForItem(ReferenceDataManager.prestigeRequirement);
         jobPanelView.PlayInsufficientResourceAnimation("YOU MUST EARN A " + requirement.ToUpper() + " TO PRESTIGE!");
      }

      if (!canClick) {
         return;
      }

      if (attemptStatus == JobAttemptStatus.Available) {
         jobPanelView.ManualJobStart();
         if (useDepressTimer) {
            clickTimer = CLICK_DEPRESS_INTERVAL;
            ToggleButtonStatus();
         }
      } else if (canBoost.Invoke()) {
         bool isBoosted = attemptBoost.Invoke();
         if (!isBoosted) {
            animator.SetTrigger("Start");
         }
      }
   }


   /// <summary>
   /// Called once when the lock starts, giving a dark background with the label in enabledBgColor.
   /// It is called again when the lock expires, restoring the enabled colors.
   /// </summary>
   protected virtual void ToggleButtonStatus() {
      BG.color = IsDisabled ? defaultDarkColor : enabledBgColor;
      label.color = IsDisabled ? enabledBgColor : enabledTextColor;
   }
}
