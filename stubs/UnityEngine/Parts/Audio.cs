// Stand-in for UnityEngine's AudioSource/AudioClip and UnityEngine.Audio's mixer: no sound, only play state in game time.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float start;
        public AudioClip clip;
        public bool loop;
        float vol = 1;
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying => playing && clip != null && (loop || Time.time - start < clip.length);

        public void Play()
        {
            playing = true;
            start = Time.time;
        }

        public void Stop() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        /// <summary>
        /// This mixer holds only one group, named Master, while a Unity mixer holds the groups made
        /// in its asset.
        /// </summary>
        AudioMixerGroup[] groups = { new AudioMixerGroup { name = "Master" } };
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => Array.FindAll(groups, g => g.name.Contains(subPath));
    }
}
