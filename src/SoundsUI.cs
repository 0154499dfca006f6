/*
 * Plays interface sounds through one shared AudioSource, with main set to the first instance to
 * wake. Each play method stops whatever is playing, swaps in its clip (a random one for clicks and
 * Cardown) and starts it, so a new sound cuts off the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundsUI : MonoBehaviour
{

    public static SoundsUI main = null;
    public AudioClip[] ClickClips;
    public AudioClip NotifyClip;
    public AudioClip PurchasedClip;
    public AudioClip[] CardownClips;
    public AudioSource Source;

    void Awake()
    {
        if (main == null)
        {
            main = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void PlayClick()
    {
        Source.Stop();
        // The integer Random.Range excludes its maximum, so every clip index is reachable; an
        // empty array would throw.
        Source.clip = ClickClips[Random.Range(0, ClickClips.Length)];
        Source.Play();
    }

    public void PlayCardown()
    {
        Source.Stop();
        Source.clip = CardownClips[Random.Range(0, CardownClips.Length)];
        Source.Play();
    }

    public void PlayNotify()
    {
        Source.Stop();
        Source.clip = NotifyClip;
        Source.Play();
    }

    public void PlayPurchased()
    {
        Source.Stop();
        Source.clip = PurchasedClip;
        Source.Play();
    }

    
}
