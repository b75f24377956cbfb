// Part of the engine stand-in: AudioSource. Plays nothing; it records what it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake = true;
        public bool mute;
        // Every clip passed to PlayOneShot, in order.
        public List<AudioClip> played = new List<AudioClip>();
        // Every clip passed to PlayClipAtPoint, in order.
        public static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();

        bool playing;
        public bool isPlaying => playing;

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { playedAtPoint.Add(clip); }

        protected internal override void OnCloned() { played = new List<AudioClip>(played); }
    }
}
