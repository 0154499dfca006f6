/*
 * Each frame moves the object across the XZ plane from the joystick axes and faces it along the
 * movement.
 */
using UnityEngine;

public class Player3DExample : MonoBehaviour
{
    public Joystick joystick;
    public float moveSpeed = 8.0f;

    private void Update()
    {
        Vector3 direction = Vector3.right * joystick.Horizontal + Vector3.forward * joystick.Vertical;
        // Skipped at zero input, where LookRotation would have no direction to face.
        if (direction != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(direction);
            transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
        }
    }
}
