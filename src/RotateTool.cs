using UnityEngine;

public class RotateTool : MonoBehaviour
{
    public Vector3 Speed;
    public Space RelativeTo;

    Quaternion startRotation;
    // Start is called before the first frame update
    void Start()
    {
        startRotation = transform.rotation;
    }

    public void ClearRotation()
    {
        transform.rotation = startRotation;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Speed is degrees per second per axis. ClearRotation restores the rotation captured at
        // Start.
        transform.Rotate(Speed * Time.fixedDeltaTime, RelativeTo);
    }
}
