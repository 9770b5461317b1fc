/*
 * Creates one row per job upgrade in Initialize. Every frame it then rereads each upgrade's view
 * model from the Job, hides unrevealed or disabled upgrades, stacks the visible rows top-down and
 * resizes the container to fit. A tapped row calls back with its index; SelectUpgrade checks
 * availability against the shared resource collection, unlocks or levels up the upgrade, plays a
 * sound and lays the rows out again at once.
 */
using Game.Extensions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists a job's revealed upgrades, one JobUpgradeRow each, and unlocks or levels up the upgrade of a tapped row.
/// </summary>
public class UpgradeOptionsView : MonoBehaviour
{
    private const float ROW_SPACING = 4f;

    public GameObject upgradeRowPrefab;
    public RectTransform upgradeRowsContainer;
    public ScrollRect scrollRect;

    private Job job;
    private ResourceCollection resourceCollection;
    private List<JobUpgradeRow> upgradeRows;

    public void Initialize(Job job, ResourceCollection resourceCollection)
    {
        this.job = job;
        this.resourceCollection = resourceCollection;
        this.upgradeRows = new List<JobUpgradeRow>();

        for (int i = 0; i < job.GetTotalJobUpgrades(); i++)
        {
            // A per-iteration copy, so that each row's callback keeps its own index rather than
            // the loop variable's final value.
            int upgradeIndex = i;
            JobUpgradeRow upgradeRow = upgradeRowPrefab.InstantiatePrefab<JobUpgradeRow>(job.GetUpgradeName(i), upgradeRowsContainer);
            upgradeRow.Initialize(() => SelectUpgrade(upgradeIndex));
            upgradeRows.Add(upgradeRow);
        }

        UpdateView();
    }

    public void ResetUpgradeScrollPosition()
    {
        // Velocity is cleared as well as the position, so the list rests at its top.
        scrollRect.velocity = Vector2.zero;
        upgradeRowsContainer.SetAnchoredPositionY(0f);
    }

    private void Update()
    {
        // Nothing is laid out until Initialize has set the job.
        if (job != null)
        {
            UpdateView();
        }
    }

    private void UpdateView()
    {
        float rowsHeight = 0f;

        for (int i = 0; i < upgradeRows.Count; i++)
        {
            JobUpgradeRow upgradeRow = upgradeRows[i];
            JobUpgradeViewModel viewModel = job.GetUpgradeViewModel(i);
            bool visible = job.IsUpgradeRevealed(i) && !viewModel.disabled;

            upgradeRow.gameObject.SetActive(visible);
            if (!visible)
            {
                continue;
            }

            bool unlocked = job.IsUpgradeUnlocked(i);
            upgradeRow.UpdateView(viewModel, unlocked, job.GetUnlockCost(i), IsUpgradeAvailable(i, unlocked, viewModel));

            RectTransform upgradeRowRT = upgradeRow.gameObject.GetRectTransform();
            upgradeRowRT.SetAnchoredPositionY(-rowsHeight);
            // Hidden rows add no height, so the visible rows close up: two 40-unit rows sit at y 0
            // and -44, and the container becomes 88 tall.
            rowsHeight += upgradeRowRT.rect.height + ROW_SPACING;
        }

        upgradeRowsContainer.SetSizeDelta(upgradeRowsContainer.sizeDelta.x, rowsHeight);
    }

    private bool IsUpgradeAvailable(int upgradeIndex, bool unlocked, JobUpgradeViewModel viewModel)
    {
        if (!unlocked)
        {
            return job.CanUnlockUpgrade(upgradeIndex, resourceCollection);
        }
        // An unlocked upgrade at its max level is never available, whatever resources are held.
        return !viewModel.atMax && job.CanLevelUpUpgrade(upgradeIndex, resourceCollection);
    }

    private void SelectUpgrade(int upgradeIndex)
    {
        bool unlocked = job.IsUpgradeUnlocked(upgradeIndex);
        // Availability is checked again at tap time against the current resources; a refused tap
        // plays the reject sound at volume 0.3 and changes nothing.
        if (!IsUpgradeAvailable(upgradeIndex, unlocked, job.GetUpgradeViewModel(upgradeIndex)))
        {
            AudioController.PlayAndDestroy("RejectWorker", 0f, 0.3f);
            return;
        }

        if (unlocked)
        {
            job.LevelUpUpgrade(upgradeIndex, resourceCollection);
        }
        else
        {
            job.UnlockUpgrade(upgradeIndex, resourceCollection);
        }

        AudioController.PlayAndDestroy("UpgradeSound", 0f, 0.4f);
        // Lays the rows out immediately, so the tapped row shows its new state without waiting for
        // the next frame.
        UpdateView();
    }
}
