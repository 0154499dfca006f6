using UnityEngine;

/// <summary>
/// Asset holding a recorded array of path points and a timer value.
/// </summary>
public class TrackRecord : ScriptableObject
{
    public float timer;
    public PathPoint[] paths;
}
