// Stand-in for the Unity engine's Animator (UnityEngine): records parameters; there are no clips, so it stays in "Idle".
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public bool isInitialized => true;

        public void SetTrigger(string name)
        {
            this.parameters[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            this.parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return this.parameters.TryGetValue(name, out bool value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }

    public struct AnimatorStateInfo
    {
        public bool IsName(string name)
        {
            return name == "Idle";
        }
    }
}
