/// <summary>
/// Serializable record of one path sample: position, rotation, engine pitch, score and velocity,
/// all stored as saved fields.
/// </summary>
[System.Serializable]
public struct PathPoint
{
    [UnityEngine.SerializeField]
    public UnityEngine.Vector3 position;

    [UnityEngine.SerializeField]
    public UnityEngine.Quaternion rotation;

    [UnityEngine.SerializeField]
    public float enginePitch;

    [UnityEngine.SerializeField]
    public float score;

    [UnityEngine.SerializeField]
    public float velocity;
}
