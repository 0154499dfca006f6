using UnityEngine;

/// <summary>
/// Holds a networked player's nickname, a target position and rotation, and private timers for
/// movement and sending.
/// </summary>
public class NetPlayer : MonoBehaviour
{
    public Vector3 position;
    public Quaternion rotation;

    private Vector3 oldPosition;

    private float moveTimer = 0f;
    private float sendTimer = 0f;

    public string Nickname = string.Empty;

    public void SendPosition()
    {
    }
}
