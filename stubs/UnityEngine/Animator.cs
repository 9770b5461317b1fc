// Stand-in for the Unity engine's Animator and its clips (UnityEngine): records parameters and plays the clips that the
// scene gives it. A clip answers a trigger, lasts its length, shows the objects it animates when it starts, and at its
// end sends its animation event to the behaviours on the Animator's GameObject. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly List<Animator> playing = new List<Animator>();

        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public List<AnimationClip> clips = new List<AnimationClip>();

        [NonSerialized] private AnimationClip current;
        [NonSerialized] private float elapsed;

        public bool isInitialized => true;

        public void SetTrigger(string name)
        {
            this.parameters[name] = true;
            AnimationClip clip = this.clips.FirstOrDefault(c => c.trigger == name);
            if (clip == null || !this.enabled || !this.gameObject.activeInHierarchy) return;
            this.parameters[name] = false;
            this.current = clip;
            this.elapsed = 0f;
            if (!playing.Contains(this)) playing.Add(this);
            foreach (GameObject shown in clip.shows) shown.SetActive(true);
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

        // Once a frame, after Update: the playing clips advance, and one that ends sends its event. A clip stops when its
        // Animator is disabled or hidden, as Unity rewinds it.
        internal static void Advance()
        {
            foreach (Animator animator in playing.ToArray())
            {
                AnimationClip clip = animator.current;
                if (animator.destroyed || !animator.enabled || !animator.gameObject.activeInHierarchy)
                {
                    playing.Remove(animator);
                    animator.current = null;
                    continue;
                }
                animator.elapsed += Time.deltaTime;
                if (animator.elapsed < clip.length) continue;
                playing.Remove(animator);
                animator.current = null;
                foreach (Component component in animator.gameObject.components.ToArray())
                    if (component is MonoBehaviour behaviour && !behaviour.destroyed) Engine.Send(behaviour, clip.functionName);
            }
        }
    }

    // A clip as the Animator's state machine plays it: the trigger that starts it, its length in seconds, the objects it
    // animates into view, and the function that its animation event calls at the end.
    [Serializable]
    public class AnimationClip
    {
        public string trigger;
        public float length;
        public List<GameObject> shows = new List<GameObject>();
        public string functionName;
    }

    public struct AnimatorStateInfo
    {
        public bool IsName(string name)
        {
            return name == "Idle";
        }
    }
}
