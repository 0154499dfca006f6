using UnityEngine;

/// <summary>
/// Race checkpoint. Only the checkpoint that is due reacts: a collider tagged Player entering it
/// reports to its RaceController.
/// </summary>
public class RaceTrigger : MonoBehaviour
{
    public int id;
    public RaceController raceController;
    public bool visible = true;

    public void SetVisible(bool value)
    {
        visible = value;
        MeshRenderer mesh = GetComponent<MeshRenderer>();
        if (mesh)
        {
            mesh.enabled = value;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && raceController && raceController.Trigger == id)
        {
            raceController.OnTrigger(this);
        }
    }
}
