/*
 * Keeps four visible wheel transforms in step with their WheelColliders by copying each collider's
 * world position and rotation.
 */
using UnityEngine;

public class WheelTool : MonoBehaviour
{
    public WheelCollider BackLeft;
    public WheelCollider BackRight;
    public WheelCollider FrontLeft;
    public WheelCollider FrontRight;
    public Transform DrawBackLeft;
    public Transform DrawBackRight;
    public Transform DrawFrontLeft;
    public Transform DrawFrontRight;

    void Start()
    {
    }

    /// <summary>
    /// Runs in FixedUpdate, so the drawn wheels follow the physics rate rather than every rendered
    /// frame.
    /// </summary>
    private void FixedUpdate()
    {
        Connect(BackLeft, DrawBackLeft);
        Connect(BackRight, DrawBackRight);
        Connect(FrontLeft, DrawFrontLeft);
        Connect(FrontRight, DrawFrontRight);
    }

    public void Connect(WheelCollider wheel, Transform draw)
    {
        Vector3 pos;
        Quaternion rot;
        wheel.GetWorldPose(out pos, out rot);
        draw.position = pos;
        draw.rotation = rot;
    }
}
