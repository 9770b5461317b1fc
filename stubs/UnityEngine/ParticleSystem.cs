// Stand-in for the Unity engine's ParticleSystem (UnityEngine): emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
