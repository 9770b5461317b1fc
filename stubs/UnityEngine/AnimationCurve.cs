// Stand-in for the Unity engine's AnimationCurve (UnityEngine): keys joined by straight lines.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public float Evaluate(float time)
        {
            if (this.keys == null || this.keys.Length == 0) return 0f;
            if (time <= this.keys[0].time) return this.keys[0].value;

            for (int i = 1; i < this.keys.Length; i++)
            {
                Keyframe from = this.keys[i - 1];
                Keyframe to = this.keys[i];
                if (time <= to.time)
                {
                    float span = to.time - from.time;
                    // Unity instead interpolates with each key's in and out tangents, so curved
                    // keys give other values than this.
                    return span <= 0f ? to.value : from.value + (to.value - from.value) * (time - from.time) / span;
                }
            }

            return this.keys[this.keys.Length - 1].value;
        }
    }
}
