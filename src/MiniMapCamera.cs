/*
 * Each physics step, follows the scene's car from a fixed offset and turns the minimap image about
 * its view axis by the car's heading plus 180 degrees, so the map turns with the car.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapCamera : MonoBehaviour
{
    CarController car;
    public Vector3 offset;
    public RawImage MiniMapImage;


    // Start is called before the first frame update
    void Start()
    {
        car = GameObject.FindObjectOfType<CarController>();
    }

    private void FixedUpdate()
    {
        transform.position = car.transform.position + offset;

        MiniMapImage.rectTransform.localRotation = Quaternion.AngleAxis(180 + car.transform.rotation.eulerAngles.y, Vector3.forward);
    }
}
