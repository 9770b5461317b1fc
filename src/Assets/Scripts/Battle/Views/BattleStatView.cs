/*
 * Shows one player stat as three children, each instantiated from its prefab under this object: a
 * header with name and level, a current/next score pair, and an upgrade button. UpdateView
 * refreshes all three from a newer stat and the resource collection, so it needs Initialize to
 * have run. A button press goes to OnPurchaseUpgrade here, which adds the stored stat name before
 * calling the parent's callback. The button itself therefore never needs to know which stat it
 * belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Battle;
using Game.Extensions;

public class BattleStatView : MonoBehaviour
{
	private const string HEADER_OBJ_NAME = "Header";
    private const string SCORES_OBJ_NAME = "Scores";
    private const string BUTTON_OBJ_NAME = "UpgradeButton";

    public Image bgImage;
    public Image borderImage;

	public GameObject headerPrefab;
    public GameObject statScorePrefab;
    public GameObject buttonPrefab;

	private BattleStatHeaderView headerView;
    private BattleStatScoresView scoresView;
	private BattleStatButtonView buttonView;

	/// <summary>
	/// Set only in Initialize and never changed by UpdateView, so every purchase callback reports
	/// the name of the stat this view was built with.
	/// </summary>
	private string statReference;
	private System.Action<string> onPurchaseUpgrade;

	public void Initialize(PlayerStat stat, ResourceCollection resourceCollection, System.Action<string> onPurchaseUpgrade)
	{
		this.statReference = stat.Name;
        this.onPurchaseUpgrade = onPurchaseUpgrade;

		headerView = headerPrefab.InstantiatePrefab<BattleStatHeaderView>(HEADER_OBJ_NAME, transform);
		headerView.Initialize(stat.Name, stat.Level);

        scoresView = statScorePrefab.InstantiatePrefab<BattleStatScoresView>(SCORES_OBJ_NAME, transform);
        scoresView.Initialize(stat.Value, stat.NextValue);

		buttonView = buttonPrefab.InstantiatePrefab<BattleStatButtonView>(BUTTON_OBJ_NAME, transform);
        // The button gets the private OnPurchaseUpgrade rather than the outer callback, so the
        // stat name can be attached on the way up. It also gets the affordability flag and the
        // amount of the upgrade resource currently held.
        buttonView.Initialize(stat.UpgradeResource, stat.UpgradeCost, CanAffordStat(stat, resourceCollection), resourceCollection[stat.UpgradeResource], OnPurchaseUpgrade);
    }

	public void UpdateView(PlayerStat stat, ResourceCollection resourceCollection)
	{
		headerView.UpdateView(stat.Level);
        scoresView.UpdateView(stat.Value, stat.NextValue);
        buttonView.UpdateView(stat.UpgradeResource, stat.UpgradeCost, CanAffordStat(stat, resourceCollection), resourceCollection[stat.UpgradeResource]);
    }

    public void SetColors(Color bgColor, Color textColor, Color borderColor, Color buttonTextColor, Color buttonBgColor,
						  Color altTextColor)
	{
		bgImage.color = bgColor;
		borderImage.color = borderColor;

		headerView.SetColors(textColor, altTextColor);
        buttonView.SetButtonTextColor(buttonTextColor);
        buttonView.SetButtonBGColor(buttonBgColor);
        // The score pair has no color parameter of its own and is tinted with the button
        // background color.
        scoresView.SetColor(buttonBgColor);
    }

    private bool CanAffordStat(PlayerStat stat, ResourceCollection resourceCollection)
	{
		// Affordable when the held amount is at least the cost, for example 50 held against a cost
		// of 50 gives true.
		return resourceCollection[stat.UpgradeResource] >= stat.UpgradeCost;
	}

    private void OnPurchaseUpgrade()
	{
		// With no callback stored, a press does nothing instead of throwing.
		if (onPurchaseUpgrade != null)
		{
			onPurchaseUpgrade(statReference);
		}
	}
}
