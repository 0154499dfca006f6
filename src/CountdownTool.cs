/*
 * Shows the race start countdown and hands control to the scene's car. After an initial Offset
 * delay, FixedUpdate counts Countdown down, showing its whole-second value and playing a sound
 * while it is at least 1. It then shows GO, enables car control and triggers screen effects, and
 * stops updating once the count falls below -4. Restart resets the same state for another run, and
 * main points to the latest instance woken.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownTool : MonoBehaviour
{
    public static CountdownTool main = null;

    public Text txt;
    public float Offset = 1;
    public float Countdown = 4;

    AudioSource audio;
    private float TimerOffset;

    private bool show = true;

    private CarController car;

    private ApplyImageShaderTool img;

    public Animator CountdownAnimator;

    void Awake()
    {
        main = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        txt.text = string.Empty;
        audio = GetComponent<AudioSource>();
        car = GameObject.FindObjectOfType<CarController>();

        img = GameObject.FindObjectOfType<ApplyImageShaderTool>();

        if (CountdownAnimator)
        {
            CountdownAnimator.SetTrigger("show");
        }
    }

    public void Restart()
    {
        txt.text = string.Empty;
        show = true;
        Countdown = 4;
        TimerOffset = 0;
        if (CountdownAnimator)
        {
            CountdownAnimator.SetTrigger("show");
        }
    }

    private void FixedUpdate()
    {
        if (show)
        {
            TimerOffset += Time.fixedDeltaTime;

            // The 0.05 s margin lets the count begin just before Offset is fully reached.
            if(TimerOffset > Offset - 0.05f)
            {
                Countdown -= Time.fixedDeltaTime;

                if (Countdown >= 1)
                {
                    if (!audio.isPlaying)
                        audio.Play();

                    // Starting from 4, the text reads 3, 2 and then 1 as Countdown passes through
                    // each whole-second interval.
                    txt.text = Mathf.Floor(Countdown).ToString();
                    img.EffectPolice = 0.2f;
                }
                else
                {
                    if (Countdown <= 1)
                    {
                        txt.text = "GO";
                        // The extra effects fire only on the step that first grants control, not
                        // on later steps.
                        if (!car.Control)
                        {
                            img.EffectPolice = 0.5f;
                            img.EffectSpeed = 0.5f;
                        }
                        car.Control = true;
                    }

                    if (Countdown < -4)
                        show = false;
                }
            }
        }
    }
}
