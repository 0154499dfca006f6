/*
 * Plays a named clip on the first idle source from a fixed pool of AudioSources, reached through
 * the static main instance that Awake sets.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController main = null;

    public AudioSource[] SoundsSource;

    public AudioClip[] Sounds;

    public void Awake()
    {
        main = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// Finds the first clip whose asset name equals tag and hands it to the first AudioSource that
    /// is not playing. If every source is busy, the clip is not started but is still logged as
    /// found.
    /// </summary>
    public void Play(string tag)
    {
        bool found = false;
        for (int i = 0; i < Sounds.Length; i++)
        {
            AudioClip clip = Sounds[i];
            if (clip.name == tag)
            {

                for (int j = 0; j < SoundsSource.Length; j++)
                {
                    AudioSource source = SoundsSource[j];
                    if (!source.isPlaying)
                    {
                        source.clip = clip;
                        source.Play();
                        break;
                    }
                }
                found = true;
                break;
            }
        }
        Debug.Log("Play sound: " + tag + " is " + found);
    }


}
