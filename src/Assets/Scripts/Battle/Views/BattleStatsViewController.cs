/*
 * Sits between game logic and BattleStatsView: initialization and updates are passed through
 * unchanged, and the purchase callback is wrapped so a missing callback is ignored. Initialize
 * must come before UpdateViews.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Battle;

public class BattleStatsViewController : MonoBehaviour
{
    public BattleStatsView statsView;

    private System.Action<string> onPurchaseStatUpgrade;

    public void Initialize(PlayerStat health, PlayerStat shield, PlayerStat shieldRegeneration, PlayerStat shieldRecovery, ResourceCollection resourceCollection, System.Action<string> onPurchaseStatUpgrade)
    {
		this.onPurchaseStatUpgrade = onPurchaseStatUpgrade;
		statsView.Initialize(health, shield, shieldRegeneration, shieldRecovery, resourceCollection, OnPurchaseStatUpgrade);
    }

	public void UpdateViews(PlayerStat health, PlayerStat shield, PlayerStat shieldRegeneration, PlayerStat shieldRecovery, ResourceCollection resourceCollection)
	{
		statsView.UpdateView(health, shield, shieldRegeneration, shieldRecovery, resourceCollection);
	}

    /// <summary>
    /// Receives the stat name from the stats view and forwards it only when a callback was
    /// supplied.
    /// </summary>
    private void OnPurchaseStatUpgrade(string statName)
	{
		if (onPurchaseStatUpgrade != null)
		{
			onPurchaseStatUpgrade(statName);
		}
	}
}
