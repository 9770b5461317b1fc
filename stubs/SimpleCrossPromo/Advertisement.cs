// Stand-in for the SimpleCrossPromo plugin (SimpleCrossPromo): there are no promoted games, so no ad is ever ready.
using UnityEngine;

namespace SimpleCrossPromo
{
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return false;
        }

        public static void Show()
        {
            Debug.Log("SimpleCrossPromo: no cross-promotion ad to show.");
        }
    }
}
