using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Converts horizontal drags on this UI element into a rotation speed that other scripts read.
/// While the pointer is down, each frame's horizontal move is scaled by DragSpeed over screen
/// width, clamped to plus or minus MaxSpeed, and blended in at rate DeltaDown. After release the
/// speed eases back to zero at rate DeltaUp. A wind sound's volume can optionally follow the speed.
/// </summary>
public class RotateUiControl : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    public float DragSpeed = 400;

    public float RotationSpeed;

    private Vector3 pos;

    private bool down = false;
    public float DeltaDown = 20;
    public float DeltaUp = 10;
    
    public void OnPointerDown(PointerEventData eventData)
    {
        pos = Input.mousePosition;
        down = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        down = false;
    }

    // Update is called once per frame
    public void Update()
    {
        if (down)
        {
            Vector3 delta = Input.mousePosition - pos;
            pos = Input.mousePosition;

            // Example: a 50 px move on a 1000 px wide screen with DragSpeed 400 gives 20.
            float speed = delta.x * DragSpeed / Screen.width;
            if (speed > MaxSpeed)
                speed = MaxSpeed;
            if (speed < -MaxSpeed)
                speed = -MaxSpeed;

            RotationSpeed = Mathf.Lerp(RotationSpeed, speed, Time.deltaTime * DeltaDown);
        }
        else
        {
            RotationSpeed = Mathf.Lerp(RotationSpeed, 0, Time.deltaTime * DeltaUp);
        }

        if (PlayWind)
        {
            // At MaxSpeed the volume reaches 0.5.
            windSound.volume = Mathf.Abs(RotationSpeed) * 0.5f / MaxSpeed;
        }
    }

    public float MaxSpeed = 100;

    public bool PlayWind = false;
    public AudioSource windSound;
}
