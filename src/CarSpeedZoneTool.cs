/*
 * Trigger zone for an object tagged Player that carries a CarController. On entry it either boosts
 * or stops the car through SpeedZone and starts the matching screen effect on the scene's
 * ApplyImageShaderTool, which then fades that effect out over one second.
 */
using UnityEngine;

public class CarSpeedZoneTool : MonoBehaviour
{
    public SpeedZoneType ZoneType;

    public ApplyImageShaderTool img;

    // Start is called before the first frame update
    void Start()
    {
        // The scene's effect tool is found once here; later trigger entries write to it directly.
        img = GameObject.FindObjectOfType<ApplyImageShaderTool>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Transform t = other.transform;
            if (t)
            {
                Debug.Log("Use Speed Zone: " + ZoneType);

                CarController car = t.GetComponent<CarController>();
                if (car)
                {
                    if (ZoneType == SpeedZoneType.Boost)
                    {
                        img.EffectSpeed = 1;
                        car.SpeedZone(50, 1f);
                    }

                    if (ZoneType == SpeedZoneType.Stop)
                    {
                        img.EffectStopper = 1;
                        car.SpeedZone(0, 0.05f);
                    }
                }
            }
        }
    }
}
