/*
 * Holds the items that fix a job's detailed display and its automation, and the starting states of
 * its details, automation and boost.
 */
using System;

[Serializable]
public class JobUnlockData {
    public ItemWithQuantity detailedDisplayFixItem;
    public ItemWithQuantity automationFixItem;
    public JobUnlockStartingStates startingStates;
}

[Serializable]
public class JobUnlockStartingStates {
    public JobUnlockStartingStateType details;
    public JobUnlockStartingStateType automation;
    public JobUnlockStartingStateType boost;
}
