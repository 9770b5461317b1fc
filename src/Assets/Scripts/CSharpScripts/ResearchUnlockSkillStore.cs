/*
 * Stores a skill store's display name when built. When applied, it passes that name to the scene's
 * Main object to unlock the store.
 */
using UnityEngine;

public class ResearchUnlockSkillStore : ResearchUnlock {
    private readonly string skillStoreReference;

    public ResearchUnlockSkillStore(SkillStoreData skillStoreData) {
        this.skillStoreReference = skillStoreData.displayName;
    }
    
    public void ApplyUnlock() {
        Main main = (Main)UnityEngine.Object.FindObjectOfType(typeof(Main));
        main.OnUnlockSkillStore(skillStoreReference);
    }
}
