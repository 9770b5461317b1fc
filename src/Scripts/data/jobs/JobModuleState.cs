/*
 * Holds the cost, paying resource and unlocked flag for one unlockable job module. An Unlocked
 * starting state unlocks it, any state other than Hidden sets forceReveal, and a None resource
 * makes it unlocked regardless. As a mutable class, changes made through Job's dictionary persist.
 */
using System;

[Serializable]
public class JobModuleState {
    public JobUnlockModule module;
    public bool unlocked;
    public float cost;
    public ResourceType resource;
    public string resourceName;
    public bool forceReveal;

    public JobModuleState (JobUnlockModule module, float cost, ResourceType resource, JobUnlockStartingStateType startingState) {
        this.module = module;
        this.cost = cost;
        this.resource = resource;
        // The display name is looked up once at construction.
        resourceName = ReferenceDataManager.GetNameForItem(resource);
        unlocked = startingState == JobUnlockStartingStateType.Unlocked;
        forceReveal = startingState != JobUnlockStartingStateType.Hidden;
        if (this.resource == ResourceType.None) {
            unlocked = true;
        }
    }
}
