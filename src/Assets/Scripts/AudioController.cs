/*
 * Every sound goes through CreateSource, which makes a new GameObject with an AudioSource, and is
 * then played. One-shot sounds are destroyed after their playback time. Looping music is held in
 * one static field until StopMusic hands it to a SoundFade component, which lowers its volume each
 * frame and removes it at zero.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the game's sounds. Clips are loaded from Resources by name; every sound gets a GameObject
/// of its own with an AudioSource, which is destroyed once the sound has finished or faded out.
/// </summary>
public static class AudioController {
    /// <summary>
    /// Volume lost per second during a fade, so a source at full volume 1 fades out in 0.5 s.
    /// </summary>
    private const float FADE_OUT_SPEED = 2f;

    /// <summary>
    /// The single looping music source; PlayMusic fades out any previous one before replacing it.
    /// </summary>
    private static AudioSource music;

    public static AudioSource PlaySound(string soundName, bool loop = false) {
        AudioSource source = CreateSource(soundName);
        // A clip missing from Resources yields null, so callers must null-check the returned
        // source.
        if (source == null) {
            return null;
        }
        source.loop = loop;
        source.Play();
        // Looping sounds are not scheduled for destruction; the caller keeps the source and ends
        // it, for example with FadeSound.
        if (!loop) {
            DestroyWhenFinished(source);
        }
        return source;
    }

    public static void PlayAndDestroy(string soundName, float pitchVariance, float volume = 1f) {
        AudioSource source = CreateSource(soundName);
        if (source == null) {
            return;
        }
        // Pitch is drawn uniformly within plus or minus the variance: 0.1 gives 0.9 to 1.1, and 0
        // keeps pitch 1.
        source.pitch = 1f + Random.Range(-pitchVariance, pitchVariance);
        source.volume = volume;
        source.Play();
        DestroyWhenFinished(source);
    }

    public static void PlaySoundFromSet(string setName) {
        // Loads every asset under the set's Resources path and keeps only the audio clips; an
        // empty set plays nothing.
        AudioClip[] clips = Resources.LoadAll(setName).OfType<AudioClip>().ToArray();
        if (clips.Length == 0) {
            return;
        }
        // The integer Random.Range excludes its upper bound, so the index always falls inside the
        // array.
        AudioSource source = CreateSource(setName, clips[Random.Range(0, clips.Length)]);
        source.Play();
        DestroyWhenFinished(source);
    }

    public static void PlayMusic(string musicName) {
        StopMusic();
        // If the clip is missing, music becomes null and nothing plays.
        music = PlaySound(musicName, true);
    }

    public static void StopMusic() {
        if (music != null) {
            FadeSound(music);
            // Cleared at once so that a second StopMusic does not fade the same source again.
            music = null;
        }
    }

    public static void FadeSound(AudioSource source) {
        if (source != null) {
            source.gameObject.AddComponent<SoundFade>();
        }
    }

    private static AudioSource CreateSource(string soundName) {
        AudioClip clip = Resources.Load<AudioClip>(soundName);
        if (clip == null) {
            return null;
        }
        return CreateSource(soundName, clip);
    }

    private static AudioSource CreateSource(string objName, AudioClip clip) {
        GameObject soundObj = new GameObject(objName);
        AudioSource source = soundObj.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    private static void DestroyWhenFinished(AudioSource source) {
        // Lifetime is the real playback time: a 2 s clip lasts 4 s at pitch 0.5 and 1 s at pitch
        // 2.
        Object.Destroy(source.gameObject, source.clip.length / source.pitch);
    }

    private class SoundFade : MonoBehaviour {
        private AudioSource source;

        void Awake() {
            source = GetComponent<AudioSource>();
        }

        void Update() {
            // From full volume this reaches zero after about 0.5 s, and then the source is stopped
            // and its object destroyed.
            source.volume -= FADE_OUT_SPEED * Time.deltaTime;
            if (source.volume <= 0f) {
                source.Stop();
                Destroy(gameObject);
            }
        }
    }
}
