/*
 * Keeps background music playing by choosing a random clip from the game list or the menu list,
 * depending on GameManager.main.inGame. Stop does not end the music for good: it fades the volume
 * out and stops the source, and the next FixedUpdate then starts a new random clip and fades back
 * in.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {

    public AudioClip[] music;
    public AudioClip[] music_game;

    public AudioSource musicSource;

    private bool IsChange;

    public static MusicController main = null;

    void Awake()
    {
        if (main == null)
        {
            main = this;
        }
    }

    float StartupVolume = 0.5f;

    void Start()
    {
        // Keeps the volume set in the inspector as the level to fade back to.
        StartupVolume = musicSource.volume;

        PlayRandom();
    }

    void FixedUpdate()
    {
        if (!musicSource.isPlaying)
        {
            PlayRandom();
        }
    
        if (IsChange)
        {
            // Each step closes a part of the gap to silence; with a fixedDeltaTime of 0.02 that
            // part is 4%. Below 0.05 the source stops.
            musicSource.volume = Mathf.Lerp(musicSource.volume, 0f, Time.fixedDeltaTime * 2f);
            if (musicSource.volume < 0.05f)
            {
                IsChange = false;
                musicSource.Stop();
            }
        }
        else
        {
            musicSource.volume = Mathf.Lerp(musicSource.volume, StartupVolume, Time.fixedDeltaTime * 2f);
        }
    }

    public void Stop()
    {
        IsChange = true;
    }

    public void PlayRandom()
    {
        if (GameManager.main.inGame)
        {
            // Random.Range with int bounds excludes the upper bound, so every index is valid when
            // the array is not empty.
            musicSource.clip = music_game[Random.Range(0, music_game.Length)];
        }
        else
        {
            musicSource.clip = music[Random.Range(0, music.Length)];
        }
        musicSource.Play();

    }
}
