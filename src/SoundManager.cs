/*
 * Plays music, sound effects and voice-over through AudioSource components added to this object,
 * grouped under the tags "music", "sfx" and "vo". Play takes a pooled or new source, records it
 * under its tag, sets the clip, loop and stored volume, then starts ObserveSound, which clears the
 * source once it stops and returns it to the pool. FadeOut moves a tag's sources to a list that
 * Update turns down each frame until they stop. Volumes persist in PlayerPrefs, and Awake loads
 * the clips and registers this instance on GhostBuster.Model.Sound, which Play reads volumes
 * through.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
public class SoundManager : MonoBehaviour
{
    #region Variables
    private AudioMixer mixer;
    public AudioClip otherMusic;
    public AudioClip mainThemeMusic;
    public AudioClip tinySpiritsMusic;
    public AudioClip deadlyGhostsMusic;

    public AudioClip laserSFX;
    public AudioClip ghostBiteSFX;
    public AudioClip ghostDieSFX;
    public AudioClip gunSFX;
    public AudioClip explodeSFX;
    public AudioClip buttonSFX;
    public AudioClip popupSFX;
    public AudioClip risingSFX;
    public AudioClip starCollectSFX;
    public AudioClip painSFX;
    public AudioClip hurtSFX;
    public AudioClip tickSFX;
    public AudioClip loseSFX;
    public AudioClip ghostCloseSFX;

    /// <summary>
    /// Sources that finished playing, reused by Get() before a new component is added.
    /// </summary>
    private Queue<AudioSource> pool = new Queue<AudioSource>();
    /// <summary>
    /// Sources currently counted as playing, per tag; FadeOut swaps a tag's list for an empty one,
    /// so faded sources leave it.
    /// </summary>
    private Dictionary<string, List<AudioSource>> audioSources = new Dictionary<string, List<AudioSource>>();
    /// <summary>
    /// Sources Update is turning down; ObserveSound also removes each one when it stops.
    /// </summary>
    private List<AudioSource> fadeOutSources = new List<AudioSource>();


    string On_KEY = "IS_SOUND_ON";
    string SFX_KEY = "IS_SFX_ON";
    string MUSIC_KEY = "IS_MUSIC_ON";
    string VOICE_KEY = "IS_VOICE_ON";

    /// <summary>
    /// One cached yield instruction, reused by every ObserveSound loop instead of allocating one
    /// per frame.
    /// </summary>
    WaitForEndOfFrame end = new WaitForEndOfFrame();
    WaitForSeconds second = new WaitForSeconds(1f);

    #endregion
    #region balance audio properties

    /// <summary>
    /// Falls back to 1 when nothing was saved. The setter only persists the value; ToggleAllSFX
    /// also applies it to playing sources.
    /// </summary>
    public float SFXVolume
    {
        get
        {
            float on = 1;

            if (PlayerPrefs.HasKey(SFX_KEY))
                on = PlayerPrefs.GetFloat(SFX_KEY);


            return on;
        }
        set
        {
            PlayerPrefs.SetFloat(SFX_KEY, value);
        }
    }

    #endregion
    /// <summary>
    /// Stored as 1 or 0 in PlayerPrefs; reads as true when the key was never set.
    /// </summary>
    public bool On
    {
        set
        {
            PlayerPrefs.SetInt(On_KEY, value ? 1 : 0);
        }
        get
        {
            int on = 1;

            if (PlayerPrefs.HasKey(On_KEY))
                on = PlayerPrefs.GetInt(On_KEY);


            return on == 1 ? true : false;
        }
    }
    public float MusicVolume
    {
        get
        {
            float on = 1;

            if (PlayerPrefs.HasKey(MUSIC_KEY))
                on = PlayerPrefs.GetFloat(MUSIC_KEY);


            return on;
        }
        set
        {
            PlayerPrefs.SetFloat(MUSIC_KEY, value);
        }
    }

    public float VOVolume
    {
        get
        {
            float on = 1;

            if (PlayerPrefs.HasKey(VOICE_KEY))
                on = PlayerPrefs.GetFloat(VOICE_KEY);


            return on;
        }
        set
        {
            PlayerPrefs.SetFloat(VOICE_KEY, value);
        }
    }
    #region SFX Management

    /// <summary>
    /// Check for audio does exist?
    /// </summary>
    /// <param name="tag">Tag.</param>
    private bool Has(string tag)
    {
        return audioSources.ContainsKey(tag);
    }

    /// <summary>
    /// Get Audio
    /// </summary>
    /// <returns>The get.</returns>
    /// <param name="tag">Tag.</param>
    /// <param name="clip">Clip.</param>
    private AudioSource Get(string tag, AudioClip clip)
    {
        if (!Has(tag))
            return null;

        // First source under the tag that already holds this clip, or null; Play uses it so that
        // asking for the music already playing returns it rather than restarting it.
        return audioSources[tag].Where((item => item.clip == clip)).FirstOrDefault();
    }

    /// <summary>
    /// Get Audio
    /// </summary>
    /// <returns>The get.</returns>
    private AudioSource Get()
    {
        if (pool.Count > 0)
            return pool.Dequeue();

        // The pool is empty, so another AudioSource is added to this object.
        return gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Track Audio
    /// </summary>
    /// <returns>The track.</returns>
    /// <param name="tag">Tag.</param>
    /// <param name="source">Source.</param>
    private AudioSource Track(string tag, AudioSource source)
    {
        // Creates the tag's list the first time the tag is used.
        if (!Has(tag))
            audioSources[tag] = new List<AudioSource>();

        audioSources[tag].Add(source);

        return source;
    }

    #endregion
    #region Static management

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    void Awake()
    {
        // Play reads the volume settings through this reference.
        GhostBuster.Model.Sound = this;
        otherMusic = Resources.Load<AudioClip>("Sounds/Music/SynthesizerHeaven");
        mainThemeMusic = Resources.Load<AudioClip>("Sounds/Music/Main_Theme");
        tinySpiritsMusic = Resources.Load<AudioClip>("Sounds/Music/Ghost bg loop02_mixdown");
     
        laserSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Laser3");

        ghostBiteSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_GhostBite");
        ghostDieSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_GhostDie");
        gunSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Gun");
        explodeSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Explode");
        buttonSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Button_01");
        popupSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Button_03");
        risingSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Rising");
        starCollectSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_StarCollect");
        loseSFX = Resources.Load<AudioClip>("Sounds/SFX/Lose a life - scream02");
        painSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Pain");
        hurtSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Hurt");
        tickSFX = Resources.Load<AudioClip>("Sounds/SFX/SFX_Tick");
        ghostCloseSFX = Resources.Load<AudioClip>("Sounds/SFX/Ghost coming close03_trimmed");
        // Used only by Play, to route the "Ghost bg loop02_mixdown" music.
        mixer = Resources.Load("MasterAudioMixer") as AudioMixer;
    }

    void Update()
    {
        AudioSource source = null;
        int i = 0;
        // Length is a snapshot that drops on each removal, because RemoveAt shifts the next item
        // into index i, so i is not advanced in that case.
        int length = fadeOutSources.Count;
        while (i < length)
        {
            source = fadeOutSources[i];

            // Each frame lowers the volume by 0.1, so a source at 1 is stopped after about ten
            // frames, and the fade's duration depends on the frame rate.
            source.volume -= 0.1F;

            if (source.volume > 0)
                i++;
            else
            {
                length--;
                // Stop clears the clip and volume; ObserveSound then sees the source no longer
                // playing and returns it to the pool.
                Stop(source);
                fadeOutSources.RemoveAt(i);
            }
        }

    }

    #endregion

    #region Common Control

    public AudioSource BackgroundAudio()
    {
        AudioClip clip = otherMusic;

        // Chooses by active scene name: main theme in the two menu scenes, the tiny spirits loop
        // in the AR scene, otherMusic anywhere else.
        if (SceneManager.GetActiveScene().name.Equals("MainMenu") || SceneManager.GetActiveScene().name.Equals("LevelSelection"))
        {
            clip = mainThemeMusic;
        }
        else if (SceneManager.GetActiveScene().name.Equals("GhostBusterAR"))
        {

            clip = tinySpiritsMusic;
        }
        else
        {
            clip = otherMusic;
        }

        // Music always loops; null comes back when the chosen clip did not load.
        return clip != null ? Play("music", clip, true) : null;
    }
    public AudioSource GhostCloseAudio()
    {
        return Play("sfx", ghostCloseSFX, false);
    }

    public AudioSource LoseAudio()
    {
        return Play("sfx", loseSFX, false);
    }
    public AudioSource TickAudio()
    {
        return Play("sfx", tickSFX, false);
    }
    public AudioSource HurtAudio()
    {

        return Play("sfx", hurtSFX, false);
    }
    public AudioSource PainAudio()
    {

        return Play("sfx", painSFX, false);
    }
    public AudioSource StarFillAudio()
    {

        return Play("sfx", starCollectSFX, false);
    }
    public AudioSource LaserAudio()
    {

        return Play("sfx", laserSFX, false);
    }

    public AudioSource BiteAudio()
    {

        return Play("sfx", ghostBiteSFX, false);
    }
    public AudioSource DieAudio()
    {

        return Play("sfx", ghostDieSFX, false);
    }
    public AudioSource GunAudio()
    {

        return Play("sfx", gunSFX, false);
    }
    public AudioSource ExplodeAudio()
    {

        return Play("sfx", explodeSFX, false);
    }
    public AudioSource ButtonAudio()
    {

        return Play("sfx", buttonSFX, false);
    }
    public AudioSource PopupAudio()
    {

        return Play("sfx", popupSFX, false);
    }

    public AudioSource RisingAudio()
    {

        return Play("sfx", risingSFX, false);
    }


    /// <summary>
    /// True when the tag has tracked sources; after FadeOut its list is empty even while those
    /// sources are still fading.
    /// </summary>
    public bool Playing(string tag)
    {
        if (!Has(tag))
            return false;

        return audioSources[tag].Count > 0;
    }

    public AudioSource Play(string tag, AudioClip clip, bool loop = false)
    {
        AudioSource source = null;

        // For music, asking for the clip already tracked returns its source; any other clip first
        // fades out whatever is playing under "music".
        if (tag == "music")
        {
            source = Get(tag, clip);
            if (source != null)
                return source;

            FadeOut(tag);
        }

        source = Track(tag, Get());

        source.clip = clip;
        source.loop = loop;

        // Volume comes from the stored setting for the tag; any other tag leaves the source's
        // current volume as it was.
        if (tag == "sfx")
            source.volume = GhostBuster.Model.Sound.SFXVolume;
        else if (tag == "music")
            source.volume = GhostBuster.Model.Sound.MusicVolume;
        else if (tag == "vo")
            source.volume = GhostBuster.Model.Sound.VOVolume;

        // Only this clip is sent to the mixer's first group matching "Master"; every other sound
        // has its mixer output cleared, so a reused pooled source does not keep the old routing.
        if (tag == "music" && clip.name == "Ghost bg loop02_mixdown")
        {
            source.outputAudioMixerGroup = mixer.FindMatchingGroups("Master")[0];
        }
        else
        {
            source.outputAudioMixerGroup = null;
        }
        source.Play();

        // ObserveSound untracks and pools the source once it stops playing.
        StartCoroutine(ObserveSound(tag, source));
        return source;
    }

    public void Stop()
    {
        foreach (string tag in audioSources.Keys)
            Stop(tag);
    }

    public void Stop(string tag)
    {
        if (!Has(tag))
            return;

        foreach (AudioSource item in audioSources[tag])
            Stop(item);
    }

    /// <summary>
    /// Halts and clears the source but leaves it tracked; ObserveSound untracks and pools it once
    /// it sees it stopped.
    /// </summary>
    public void Stop(AudioSource source)
    {
        source.Stop();
        source.clip = null;
        source.loop = false;
        source.volume = 0;
    }

    public void FadeOut()
    {
        // Keys are copied because FadeOut(tag) assigns into the dictionary, which would break a
        // live enumeration of Keys.
        foreach (string tag in audioSources.Keys.ToList())
            FadeOut(tag);
    }
    public void FadeOut(string tag)
    {
        if (!Has(tag))
            return;

        // Later Play calls for this tag see an empty list, so they no longer find or replace the
        // fading sources.
        fadeOutSources.AddRange(audioSources[tag]);
        audioSources[tag] = new List<AudioSource>();
    }

    public AudioSource PlayVoiceOver(AudioClip clip)
    {
        return Play("vo", clip, false);
    }
    public void StopBackgroundSound(bool fadeOut)
    {
        if (fadeOut)
            FadeOut("music");
        else
            Stop("music");
    }

    public void StopSFX(bool fadeOut)
    {
        if (fadeOut)
            FadeOut("sfx");
        else
            Stop("sfx");
    }

    public void StopVoiceOver(bool fadeOut)
    {
        if (fadeOut)
            FadeOut("vo");
        else
            Stop("vo");
    }

    #endregion
    /// <summary>
    /// Stores the value and sets it directly as the volume of every tracked music source.
    /// </summary>
    public void ToggleAllMusicSound(float value)
    {
        MusicVolume = value;

        ChangeVolume("music", value);
    }

    public void ToggleAllSFX(float value)
    {

        SFXVolume = value;

        ChangeVolume("sfx", value);
    }

    public void ToggleAllVoiceOver(float value)
    {
        VOVolume = value;
        ChangeVolume("vo", value);
    }

    /// <summary>
    /// Waits frame by frame until the source stops, whether it finished, was stopped or was faded
    /// out, then resets it, drops it from its tag list and the fade list, and pools it.
    /// </summary>
    IEnumerator ObserveSound(string tag, AudioSource source)
    {
        while (source.isPlaying)
            yield return end;

        Stop(source);
        // The tag's list exists, since Track created it before this coroutine started.
        audioSources[tag].Remove(source);
        fadeOutSources.Remove(source);
        pool.Enqueue(source);
    }

    private void ChangeVolume(string tag, float value)
    {
        if (!Has(tag))
            return;

        foreach (AudioSource item in audioSources[tag])
            item.volume = value;
    }


}
