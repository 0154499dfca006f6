/*
 * On-screen button that tracks pointer press state, tints an image while held and exposes Float as
 * an analog 0..1 value. With IsFloat off, Float jumps to 1 on press and back to 0 on release. With
 * IsFloat on, FixedUpdate ramps it up at FloatSpeed per second while pressed and down at twice
 * that rate once released. In the editor a keyboard key can mirror the tint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTool : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image ChangeColorImage;
    public Color Normal = Color.white;
    public Color Down = Color.yellow;
    public bool IsFloat;
    public float Float;
    public float FloatSpeed = 2;
    public KeyCode TargetKey;

    public bool Pressed
    {
        get;
        private set;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Only non-floating buttons set Float here; floating ones leave it for FixedUpdate to
        // ramp.
        if (!IsFloat)
            Float = 1;

        Pressed = true;
        ChangeColorImage.color = Down;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Unpress();
    }

    public void Unpress()
    {
        Pressed = false;
        ChangeColorImage.color = Normal;

        if (!IsFloat)
            Float = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (!ChangeColorImage)
        {
            ChangeColorImage = GetComponent<Image>();
        }

        // Float is reset before Unpress so that a floating button, which Unpress leaves alone,
        // also starts at zero.
        Float = 0;
        Unpress();
    }

    public void FixedUpdate()
    {        
        // The key only changes the tint, and only in the editor; it does not set Pressed or Float.
        if(Application.isEditor && TargetKey != KeyCode.None)
        {
            if (Input.GetKey(TargetKey))
            {
                ChangeColorImage.color = Down;
            }
            else
            {
                ChangeColorImage.color = Normal;
            }
        }

        if (Pressed)
        {
            if (IsFloat)
            {
                if (Float < 1)
                {
                    Float += FloatSpeed * Time.fixedDeltaTime;
                }

                if(Float > 1)
                {
                    Float = 1;
                }
            }
        }
        else
        {
            if (IsFloat)
            {
                if (Float > 0)
                {
                    // Release drains twice as fast as press fills: with FloatSpeed 2, a full value
                    // of 1 empties in 0.25 s, against 0.5 s to fill.
                    Float -= FloatSpeed * Time.fixedDeltaTime * 2;
                }

                if(Float < 0)
                {
                    Float = 0;
                }
            }
        }
    }
}
