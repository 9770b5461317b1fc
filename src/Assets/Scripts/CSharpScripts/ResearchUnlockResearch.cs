/*
 * When applied, marks one research topic unlocked, looked up by reference in the dictionary given
 * at construction, and flags the scene's Main object to recalculate positions.
 */
using System.Collections.Generic;

public class ResearchUnlockResearch : ResearchUnlock {
    private Dictionary<ResearchReference, ResearchTopic> researchDict;
    private ResearchReference researchReference = ResearchReference.None;
    
    public ResearchUnlockResearch(ResearchReference researchReference, Dictionary<ResearchReference, ResearchTopic> researchDict) {
        this.researchDict = researchDict;
        this.researchReference = researchReference;
    }



    public void ApplyUnlock() {
        Main main = (Main)UnityEngine.Object.FindObjectOfType(typeof(Main));
        // ResearchReference.None, or a reference missing from the dictionary, leaves every topic
        // unchanged, but the position flag is still set.
        if (researchReference != ResearchReference.None) {
            if (researchDict.ContainsKey(researchReference)) {
                ResearchTopic topic = researchDict[researchReference];
                topic.unlocked = true;
            }
        }
        main.recalculatePositionsDirtyFlag = true;
    }
}
