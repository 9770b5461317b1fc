/*
 * Remembers a battle stage by display name when built. When applied, it finds the scene's Main
 * object and asks it to unlock that stage.
 */
using UnityEngine;

public class ResearchUnlockBattleStage : ResearchUnlock {
    private readonly string battleStageReference;

    public ResearchUnlockBattleStage(BattleStageData battleStageData) {
        this.battleStageReference = battleStageData.displayName;
    }

    public void ApplyUnlock() {
        Main main = (Main)UnityEngine.Object.FindObjectOfType(typeof(Main));
        main.OnUnlockBattleStage(battleStageReference);
    }
}
