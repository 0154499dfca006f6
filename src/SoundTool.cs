using UnityEngine;

public class SoundTool : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Plays a SoundController sound by tag from this object.
    /// </summary>
    public void Play(string tag)
    {
        SoundController.main.Play(tag);
    }
}
