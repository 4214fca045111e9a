/*
 * Keeps one SoundManager in Instance for global access. It plays sounds through two AudioSource
 * components: the first for effects, chosen by index or at random, and the second for looping
 * music.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    private AudioSource EffectsSource;
    private AudioSource MusicSource;
    public float LowPitchRange = 0.95f;
    public float HighPitchRange = 1.05f;
    public AudioClip[] effects;
    public AudioClip[] music;

    void Awake()
    {
        //Singleton
        if(Instance == null)
        {
            Instance = this;
        }
        
        else if (Instance != this)
        {
            Destroy(gameObject);
        }

        //Setup
        AudioSource[] Sources = GetComponents<AudioSource>();
        // Needs at least two AudioSource components on this object, and their component order
        // decides which is effects and which is music.
        EffectsSource = Sources[0];
        MusicSource = Sources[1];
    }
    
    public void Play(int clip)
    {
        // The index goes straight into effects, so an out-of-range value throws.
        EffectsSource.clip = effects[clip];
        EffectsSource.Play();
    }

    public void Stop()
    {
        EffectsSource.Stop();
        MusicSource.Stop();

    }

    public void PlayMusic(AudioClip music)
    {
        StartCoroutine(PlayMusicRoutine(music));
    }

    IEnumerator PlayMusicRoutine(AudioClip music)
    {
        yield return null;

        MusicSource.clip = music;
        MusicSource.loop = true;
        MusicSource.Play();
    }

    //Audio Clip
    public void RandomSoundEffect(params AudioClip[] clips)
    {
        int randomIndex = Random.Range(0, clips.Length);
        float randomPitch = Random.Range(LowPitchRange, HighPitchRange);

        // The random pitch stays on EffectsSource, so later Play calls reuse it.
        EffectsSource.pitch = randomPitch;
        EffectsSource.clip = clips[randomIndex];
        EffectsSource.Play();
    }
}
