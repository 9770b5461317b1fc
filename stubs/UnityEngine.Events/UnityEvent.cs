// Stand-in for Unity's UnityEvent (UnityEngine.Events): its listeners would be wired in the scene, which is not written.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Calls no listeners here, unlike Unity, which calls every listener added.
        /// </summary>
        public void Invoke()
        {
        }
    }
}
