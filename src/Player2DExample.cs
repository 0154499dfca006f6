/*
 * Each frame moves the object in the XY plane from the joystick axes, with speed scaled by how far
 * the stick is pushed.
 */
using UnityEngine;

public class Player2DExample : MonoBehaviour
{
    public Joystick joystick;
    public float moveSpeed = 8.0f;

    private void Update()
    {
        Vector3 direction = Vector3.right * joystick.Horizontal + Vector3.up * joystick.Vertical;
        if (direction != Vector3.zero)
        {
            // Forward stays +Z, so this turns the local up axis toward the movement direction.
            transform.rotation = Quaternion.LookRotation(Vector3.forward, direction);
            transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
        }
    }
}
