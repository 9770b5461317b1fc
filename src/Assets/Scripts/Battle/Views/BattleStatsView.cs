/*
 * Stacks four stat rows (health, shield, shield regeneration, shield recovery), all from one
 * prefab, down from the top of this object. Update and color calls are forwarded to each row in
 * turn. Each row reports its purchase with the stat name through OnPurchaseStatUpgrade, which
 * passes it on to the callback stored here. Initialize must be called before UpdateView or
 * SetColors.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Battle;
using Game.Extensions;

public class BattleStatsView : MonoBehaviour
{

    private const float STAT_VIEW_Y_OFFSET = 60f;

    public GameObject battleStatPrefab;
    private BattleStatView healthStatView;
    private BattleStatView shieldStatView;
    private BattleStatView shieldRegenerationStatView;
    private BattleStatView shieldRecoveryStatView;
    private System.Action<string> onPurchaseStatUpgrade;

    public void Initialize(PlayerStat health, PlayerStat shield, PlayerStat shieldRegeneration, PlayerStat shieldRecovery, ResourceCollection resourceCollection, System.Action<string> onPurchaseStatUpgrade)
    {
		this.onPurchaseStatUpgrade = onPurchaseStatUpgrade;
		// The second argument is the row slot from 0 (top) to 3. InitializeStat turns it into a
		// downward offset.
		healthStatView = InitializeStat(health, 0, resourceCollection);
		shieldStatView = InitializeStat(shield, 1, resourceCollection);
		shieldRegenerationStatView = InitializeStat(shieldRegeneration, 2, resourceCollection);
		shieldRecoveryStatView = InitializeStat(shieldRecovery, 3, resourceCollection);
    }

	public void UpdateView(PlayerStat health, PlayerStat shield, PlayerStat shieldRegeneration, PlayerStat shieldRecovery, ResourceCollection resourceCollection)
	{
		healthStatView.UpdateView(health, resourceCollection);
        shieldStatView.UpdateView(shield, resourceCollection);
		shieldRegenerationStatView.UpdateView(shieldRegeneration, resourceCollection);
		shieldRecoveryStatView.UpdateView(shieldRecovery, resourceCollection);
    }

    public void SetColors(Color bgColor, Color textColor, Color borderColor, Color buttonTextColor, Color buttonBgColor,
						  Color altTextColor)
    {
		healthStatView.SetColors(bgColor, textColor, borderColor, buttonTextColor, buttonBgColor, altTextColor);
		shieldStatView.SetColors(bgColor, textColor, borderColor, buttonTextColor, buttonBgColor, altTextColor);
		shieldRegenerationStatView.SetColors(bgColor, textColor, borderColor, buttonTextColor, buttonBgColor, altTextColor);
		shieldRecoveryStatView.SetColors(bgColor, textColor, borderColor, buttonTextColor, buttonBgColor, altTextColor);
    }

    private BattleStatView InitializeStat(PlayerStat stat, int positionY, ResourceCollection resourceCollection)
	{
		// Each row object is named after its stat.
		var statView = battleStatPrefab.InstantiatePrefab<BattleStatView>(stat.Name, transform);
		statView.Initialize(stat, resourceCollection, OnPurchaseStatUpgrade);

		RectTransform statTransform = statView.gameObject.GetRectTransform();
        // The offset is -slot * (row height + 60), using this row's own rect height, so rows are
        // spaced evenly only if they are equally tall. For example, with 100-unit rows, slot 2
        // goes to -2 * (100 + 60) = -320 and slot 0 stays at 0.
        statTransform.SetAnchoredPositionY(-1 * positionY * (statTransform.rect.height + STAT_VIEW_Y_OFFSET));

		return statView;
    }

    private void OnPurchaseStatUpgrade(string statName)
	{
		// A null callback turns a purchase click into a no-op.
		if (onPurchaseStatUpgrade != null)
		{
			onPurchaseStatUpgrade(statName);
		}
	}
}
