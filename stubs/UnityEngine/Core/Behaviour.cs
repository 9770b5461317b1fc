// Stand-in for the Unity engine's Behaviour (UnityEngine).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => this.isEnabled;
            set
            {
                if (this.isEnabled == value) return;
                this.isEnabled = value;
                if (this is MonoBehaviour behaviour) Engine.RefreshBehaviour(behaviour);
            }
        }
    }
}
