using UnityEngine;

/// <summary>
/// Places point along the line toward target, at most MaxDist away and stopped at the first
/// collider hit, and turns it to face the look origin. Also spins this object by the drag speed
/// from rotate.
/// </summary>
public class CameraDistanced : MonoBehaviour
{
    public float MaxDist = 3;
    public Vector3 LookOffset;
    public Transform target;
    public Transform point;
    public RotateUiControl rotate;

    Vector3 from;
    Vector3 to;
    Vector3 start_point;
    Vector3 direction;
    Vector3 mousePos;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Get the origin and destination points for the raycast
        from = transform.position + LookOffset;
        to = target.position;

        // The ray starts at the target's height, so the placed point stays level with the target
        // and does not follow this object's height.
        start_point = new Vector3(from.x, to.y, from.z);

        // Calculate the direction to cast the ray
        direction = (to - start_point).normalized;

        // Cast the ray

        RaycastHit hit;
        if (Physics.Raycast(start_point, direction, out hit, MaxDist))
        {
            to = hit.point;
        }
        else
        {
            to = start_point + direction * MaxDist;
        }
        point.transform.position = to;
        point.transform.LookAt(from, Vector3.up);

        // RotationSpeed is applied as degrees per second around the local up axis.
        transform.Rotate(Vector3.up * rotate.RotationSpeed * Time.deltaTime);
    }

    private void OnDrawGizmos()
    {
        // Set the color of the Gizmos
        Gizmos.color = Color.magenta;

        // Draw a line between two points
        Gizmos.DrawLine(from, to);

        Gizmos.color = Color.white;

        Gizmos.DrawLine(start_point, to);
    }
}
