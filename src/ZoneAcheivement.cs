using UnityEngine;

public class ZoneAcheivement : MonoBehaviour
{
    [Header("Просто описание для себя")]
    public string Caption = string.Empty;

    [Header("Код достижения")]
    public string Acheivement = string.Empty;

    public bool maked = false;

    void Start()
    {

    }

    public void OnTriggerEnter(Collider coll)
    {
        // An empty id makes the zone do nothing at all.
        if (Acheivement == string.Empty) return;
        if (coll.tag == "Player" && !maked)
        {
            if (GameManager.main.isAuth)
            {
                Debug.Log("Activate zone acheovement: " + Caption + "/" + Acheivement);
                GooglePlayGames.PlayGamesPlatform.Instance.UnlockAchievement(Acheivement, null);
                // Set only when signed in, so this zone still unlocks the achievement after a
                // later sign-in.
                maked = true;
            }
        }
    }
}
