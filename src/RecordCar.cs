using UnityEngine;

/// <summary>
/// Replays a recorded path as a ghost car. Begin places it on the first point and targets the next
/// one. While the player's car has control, Update moves the rigidbody toward the target at the
/// recorded velocity, turns it at 50 degrees per second, and steps to the next point once within
/// 0.5 units. After the last point it is marked Dead and moved far below the scene. GetScore
/// reports the current point's score.
/// </summary>
public class RecordCar : MonoBehaviour
{
    public PathPoint[] path;
    public float timer;
    public int record_id;

    Vector3 pos;
    Vector3 lastPos;

    Quaternion rot;
    Quaternion lastRot;

    private float pitch = 0.1f;

    private int Skip = 1;

    private float Correction = 0.05f;

    private Rigidbody rigidbody;

    private float Velocity;

    public AudioSource Engine;

    public  bool Dead = false;

    public string Username;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    public void Begin()
    {
        rigidbody = GetComponent<Rigidbody>();

        transform.position = path[0].position;
        transform.rotation = path[0].rotation;

        // Starts at index Skip because Set reads the point Skip places before the target; with
        // fewer than two points Set leaves the target unset.
        record_id = Skip;

        Set(record_id);

        timer = 0;
    }

    public float GetScore()
    {
        if (path.Length > 0)
        {
            // Past the end of the path, the last point's score is kept as the final score.
            if (record_id > path.Length - 1)
            {
                return path[path.Length - 1].score;
            }
            else
            {
                return path[record_id].score;
            }
        }

        return 0;
    }

    private void Set(int id)
    {
        if(path.Length > id)
        {
            lastPos = path[id - Skip].position;
            lastRot = path[id - Skip].rotation;
            pos = path[id].position;
            rot = path[id].rotation;
            pitch = path[id].enginePitch;
            Velocity = path[id].velocity;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!CarController.main.Control || Dead)
            return;

        // A recorded velocity of zero or less falls back to 4 units per second.
        float vel = Velocity <= 0 ? 4 * Time.deltaTime : Velocity * Time.deltaTime;
        
        Vector3 npos = Vector3.MoveTowards(transform.position, pos, vel);
        Quaternion nrot = Quaternion.RotateTowards(transform.rotation, rot, Time.deltaTime * 50);

        rigidbody.MovePosition(npos);
        rigidbody.MoveRotation(nrot);

        Engine.pitch = pitch;

        float off = Vector3.Distance(transform.position, pos);

        // Jumps straight to the target if it has fallen more than 20 units behind.
        if (off > 20)
            transform.position = pos;

        if (off < 0.5f)
        {
            record_id += Skip;
            // Example: with 100 points, stepping past index 99 gives 100, which ends the replay.
            if (record_id > path.Length - 1)
            {
                Dead = true;
                transform.position = Vector3.down * 1000;
                return;
            }
            Set(record_id);
        }
    }

    private void OnDrawGizmos()
    {
        if (record_id > 20 && record_id < path.Length)
        {
            Gizmos.color = Color.magenta;

            // Draws the 15 segments behind the current point; the record_id > 20 check keeps every
            // index i - 1 positive.
            for (int i = record_id; i > record_id - 15; i--)
            {
                Gizmos.DrawLine(path[i].position, path[i - 1].position);
            }
        }
    }

}
