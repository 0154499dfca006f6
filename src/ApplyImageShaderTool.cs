/*
 * Drives a full-screen image effect from four timers. Each frame, Update counts every positive
 * effect value down by the elapsed time and snaps it to zero once it runs out. OnRenderImage
 * passes the current values to the material and then blits the camera image through it. Other
 * scripts start an effect by writing a value here; for example, setting 1 fades out over one
 * second.
 */
using UnityEngine;

public class ApplyImageShaderTool : MonoBehaviour
{
    public Material material;

    public float EffectPolice = 0.0f;
    public float EffectGrayscale = 0.0f;
    public float EffectSpeed = 0.0f;
    public float EffectStopper = 0.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    public void Update()
    {
        if (EffectSpeed > 0)
        {
            EffectSpeed -= Time.deltaTime;
        }
        else
        {
            EffectSpeed = 0;
        }

        if (EffectGrayscale > 0)
        {
            EffectGrayscale -= Time.deltaTime;
        }
        else
        {
            EffectGrayscale = 0;
        }

        if (EffectPolice > 0)
        {
            EffectPolice -= Time.deltaTime;
        }
        else
        {
            EffectPolice = 0;
        }

        if (EffectStopper > 0)
        {
            EffectStopper -= Time.deltaTime;
        }
        else
        {
            EffectStopper = 0;
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        material.SetFloat("_Effect1", EffectPolice);
        material.SetFloat("_Effect2", EffectGrayscale);
        material.SetFloat("_Effect3", EffectSpeed);
        // The stopper value is clamped to 0..1 before sending. A value set above 1 therefore holds
        // the shader at full strength until the timer drops below 1. The other three values are
        // sent unclamped.
        material.SetFloat("_Effect4", Mathf.Clamp01(EffectStopper));
        Graphics.Blit(src, dest, material);
    }
}
