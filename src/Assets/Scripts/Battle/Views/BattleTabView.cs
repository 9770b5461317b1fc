/*
 * One tab button: it remembers which tab it stands for, takes its label text and color from that
 * tab's reference data, and on SwitchToTab calls back with that tab. SwitchToTab calls the
 * callback without a null check, so Initialize must have supplied one.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.Battle;

public class BattleTabView : MonoBehaviour
{
    private BattleTab linkedTab;
    private System.Action<BattleTab> switchToTab;

    public Text tabLabel;

    public void Initialize(BattleTab linkedTab, System.Action<BattleTab> switchToTab)
    {
        this.linkedTab = linkedTab;
        this.switchToTab = switchToTab;

        BattleTabData tabData = ReferenceDataManager.GetBattleTabData(linkedTab);
        // The label is shown uppercased. Its color is set here but is overwritten by
        // BattleTabsView's selected and unselected colors.
        tabLabel.text = tabData.displayedName.ToUpper();
        tabLabel.color = tabData.textColor;
    }

    public void SwitchToTab()
    {
        switchToTab(linkedTab);
    }

    public BattleTab LinkedTab { get { return linkedTab; } }
}
