/*
 * Chase camera that follows Target around the car in FixedUpdate. Update reads keys: F8 toggles a
 * random look jitter, and T, Y and U pick modes 1 to 3, but only mode 1 moves the camera. While
 * the car has Control, the trailing direction is resampled each time the target moves more than 4
 * units from the last sample. A speed value from CameraMotion shortens the trailing distance and
 * widens the field of view.
 */
using UnityEngine;

public class CarCamera : MonoBehaviour {

    public CarController Car;
    public Transform Target;

    public AnimationCurve CameraMotion;

    public Vector3 Offset = Vector3.up;
    public Vector3 LookOffset = Vector3.forward;

    private Vector3 oldPos;

    /// <summary>
    /// After the first 0.2 s it is set to -1 and subtracting keeps it negative, so sampling then
    /// runs on every fixed step.
    /// </summary>
    private float Timer = 0.2f;

    public float MinLook = 60;
    public float MaxLook = 80;

    private float CamLook = 60; 

    public Vector3 TargetPosition;
    public Vector3 TargetLook;

    Vector3 LookPoint;
    Vector3 LookDir;
    Camera cam;


    public bool isCinematic;
    public float cinematicTime = 0.4f;
    [Range(0,1)]
    public float cinematicSize = 0.4f;

    float cinematicTimer;

    Vector3 cinematicOffset = Vector3.zero;
    Vector3 cinematicTargetOffset = Vector3.zero;

    int cinematicMode=1;
    float cinematicModeTimer = 2;


    // Use this for initialization
    void Start () {

        // Zero marks "not sampled yet"; the first sample replaces it with the camera's own
        // position.
        oldPos = Vector3.zero;
        LookDir = Car.transform.TransformDirection(Vector3.back);
        cam = GetComponent<Camera>();


    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.F8))
        {
            isCinematic = !isCinematic;
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            cinematicMode = 1;
        }

        if (Input.GetKeyDown(KeyCode.Y))
        {
            cinematicMode = 2;
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            cinematicMode = 3;
        }


    }

    private void FixedUpdate()
    {
        if (cinematicMode == 1)
        {
            Timer -= Time.fixedDeltaTime;

            // The curve value of Car.Evaluate, used for trailing distance, follow speed and field
            // of view.
            float Velocity = CameraMotion.Evaluate(Car.Evaluate);

            float dist = 0;


            if (Timer < 0)
            {
                

                if (Car.Control)
                {
                    if (oldPos == Vector3.zero)
                    {
                        oldPos = transform.position;
                    }

                    dist = (oldPos - Target.position).magnitude;


                    // Points from the target back toward the previous sample, so the camera trails
                    // the path actually driven.
                    if (dist > 4)
                    {
                        LookDir = (oldPos - Target.position).normalized;
                        oldPos = Target.position;
                    }
                }
                else
                {
                    LookDir = Car.transform.TransformDirection(Vector3.back);
                }
                Timer = -1;
            }


            // A curve value of 0 puts the camera 5 units along LookDir, 0.5 puts it 2.5 units, and
            // 1 puts it directly over the target's 2-unit up offset.
            TargetPosition = LookDir * 5 * (1 - Velocity) + Target.transform.position + Target.TransformDirection(Vector3.up * 2);
            TargetLook = Target.position + Target.TransformDirection(LookOffset) + cinematicOffset;

            // Keeps easing toward the last chosen offset even after isCinematic is turned off.
            cinematicOffset = Vector3.Lerp(cinematicOffset, cinematicTargetOffset, Time. fixedDeltaTime*2);


            // Farther than 20 units it snaps. Otherwise it only follows when a sample was taken
            // this step, and at a curve value of 0 the lerp factor is 0.
            if (Vector3.Distance(transform.position, TargetPosition) > 20)
            {
                transform.position = TargetPosition;
            }
            else
            if (dist > 0)
            {
                transform.position = Vector3.Lerp(transform.position, TargetPosition, Time.fixedDeltaTime * (Velocity * 5));
            }

            transform.LookAt(TargetLook);

            // With the defaults, a value of 0.5 gives 60 + 20 × 0.5 = 70 degrees.
            CamLook = MinLook + (MaxLook-MinLook) * Velocity;

            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, CamLook, Time.fixedDeltaTime * 4);


            if (isCinematic)
            {
                cinematicTimer -= Time.fixedDeltaTime;

                if (cinematicTimer <= 0)
                {
                    cinematicTargetOffset = new Vector3(Random.Range(-cinematicSize, cinematicSize), Random.Range(-cinematicSize, cinematicSize), Random.Range(-cinematicSize, cinematicSize));
                    // A new random look offset is picked after a random 0 to cinematicTime
                    // seconds.
                    cinematicTimer = Random.Range(0, cinematicTime);
                }

            }
        }

    }

    private void OnDrawGizmos()
    {
        // Marks the point 5 units along LookDir from the camera.
        Gizmos.DrawWireSphere(LookDir*5+transform.position, 0.2f);
    }
}
