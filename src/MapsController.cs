/*
 * Builds the track selection list, saves each track's best result, and spawns the chosen track
 * when a scene loads. current_id links these parts: a track button's click sets it, the scene load
 * reads it to pick the track prefab, and MapComplete writes results under it. Track i is unlocked
 * only when i is at most completed_level + 1. With completed_level 0, track 1 is open and tracks 2
 * and 3 are locked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MapsController : MonoBehaviour {

    public static MapsController main = null;

    public GameObject MapItem;
    public GameObject StarItem;

    public Transform MapsContainer;

    public int current_id;

    public int MapCount = 3;

    void Awake()
    {
        if (main == null)
        {
            main = this;

            // Subscribed only by the first instance, so the track is spawned once per scene load.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
    }

    void Start()
    {
        LoadMaps();
    }

    private void ClearMenu()
    {
        // Collects the children first, then destroys them, so the loop over child indices does not
        // run over a list that is changing.
        List<GameObject> gameObjects = new List<GameObject>();
        for (int i = 0; i < MapsContainer.childCount; i++)
        {
            gameObjects.Add(MapsContainer.GetChild(i).gameObject);
        }

        foreach (GameObject obj in gameObjects)
        {
            Destroy(obj);
        }
    }

    private void SpawnMenuItem(int id, string title, string subtitle, int stars, bool locked, int call_map)
    {
        GameObject g = Instantiate(MapItem, MapsContainer);
        g.transform.localScale = Vector3.one;

        g.transform.Find("title").GetComponent<Text>().text = title;
        g.transform.Find("subtitle").GetComponent<Text>().text = subtitle;
        g.transform.Find("block").gameObject.SetActive(locked);

        Transform starsRoot = g.transform.Find("stars");
        // Adds one star object per earned star; 0 stars leaves the row empty.
        for (int i = 1; i <= stars; i++)
        {
            GameObject star = Instantiate(StarItem, starsRoot);
            star.transform.localScale = Vector3.one;
        }

        var level_icon = g.transform.Find("icon");
        if(level_icon)
        {
            var level_image = level_icon.GetComponent<Image>();
            if(level_image)
            {
                // The icon is optional. If the sprite "UI/tracks/track" + id is missing, the
                // prefab's own image stays.
                var icon_sprite = Resources.Load<Sprite>("UI/tracks/track" + id);
                if(icon_sprite)
                {
                    level_image.sprite = icon_sprite;
                }
            }
        }

        // Locked items get no click listener, so pressing one does nothing.
        if (!locked)
        {
            Button b = g.GetComponent<Button>();
            b.onClick.AddListener(delegate() {

                SoundsUI.main.PlayClick();
                // Stored before loading the scene, so that OnSceneLoaded knows which track prefab
                // to spawn.
                current_id = call_map;

                Win.HideAll();
                GameManager.main.LoadScene(1);
                
            });
        }

    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Only scenes that contain a "tracks_place" object get a track; other scenes are left
        // untouched.
        GameObject place = GameObject.Find("tracks_place");
        if (place)
        {
            GameObject track = Resources.Load<GameObject>("tracks/track" + current_id);
            if (track)
            {
                Instantiate(track, place.transform);
                RestartCar();
                GameManager.main.SpendPoints(0, 0, GameManager.main.GetLevel, false);
            }
        }

    }

    public void RestartCar()
    {

        CarController car = FindObjectOfType<CarController>();
        GameObject point = GameObject.Find("car_start");

        if (point && car)
        {
            // The offset is set in the start point's local axes: up to 4 units sideways and 8
            // units along forward. For example, rolls of 2 and -5 place the car 2 units to the
            // local left and 5 units back.
            car.transform.position = point.transform.position + point.transform.TransformDirection(Vector3.left * Random.Range(-4f, 4f) + Vector3.forward * Random.Range(-8f, 8f));
            car.transform.rotation = point.transform.rotation;
        }
    }

    public void OpenMapSelector()
    {
        GameManager.main.CameraPositionId = 30;

        SoundsUI.main.PlayClick();
        Win.HideAll();
        LoadMaps();
        Win.WindowShow("window_maps");
    }

    public void CloseMapSelector()
    {
        GameManager.main.CameraPositionId = 0;

        SoundsUI.main.PlayClick();
        Win.HideAll();
        Win.WindowShow("window_menu");
    }

    public void LoadMaps()
    { 
        ClearMenu();

        int completed_level = PlayerPrefs.GetInt("completed_level", 0);

        for (int i = 1, l = MapCount; i <= l; i++)
        {
            int stars = PlayerPrefs.GetInt("level_" + i + "_stars",0);
            string sub = PlayerPrefs.GetString("level_" + i + "_sub", "- - - -");
            string lvlCaption = "Track " + i;
			SpawnMenuItem(i, lvlCaption, sub, stars, (i > completed_level + 1), i) ;
        }
    }

    public void MapComplete(bool completed, int stars, string subtitle, float value)
    {
        // A lower value is better. The default of 10000 lets the first result below it be saved.
        float bestResult = PlayerPrefs.GetFloat("level_" + current_id + "_val",10000);

        if (value < bestResult)
        {
            PlayerPrefs.SetInt("level_" + current_id + "_stars", stars);
            PlayerPrefs.SetString("level_" + current_id + "_sub", subtitle);
            PlayerPrefs.SetFloat("level_" + current_id + "_val", value);
        }

        // completed_level only rises, whether or not the run beat the stored best.
        if (completed)
        {
            int completed_level = PlayerPrefs.GetInt("completed_level", 0);
            if (current_id > completed_level)
            {
                PlayerPrefs.SetInt("completed_level", current_id);
            }
        }

        PlayerPrefs.Save();

        // Rebuilds the list so that new stars and any newly unlocked track show up.
        LoadMaps();
    }
}
