/*
 * Applies and persists player settings and serves economy values from Firebase Remote Config.
 * Quality, view distance and volumes live in PlayerPrefs; LoadSettings applies them at Start and
 * after every scene load, and closing the settings window saves then reapplies them. Economy
 * numbers come through FirebaseGetInt, which activates the latest fetch first; defaults are
 * registered at Start and a new fetch starts every 600 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;



public class SettingsController : MonoBehaviour
{
    public static SettingsController main;

    public static string SETTINGS_QUALITY = "settings_quality";
    public static string SETTINGS_MUSIC = "settings_music";
    public static string SETTINGS_SOUNDS = "settings_sounds";
    public static string SETTINGS_DISTANCE = "settings_distance";

    public Dropdown
        DropdownQuality;

    public Slider
        Music,
        Sounds,
        Distance;

    public AudioMixer Audio;

    bool context;

    /// <summary>
    /// Seconds until the next Remote Config fetch.
    /// </summary>
    float timer = 600f;

    void Awake()
    {
        if(main == null)
        {
            main = this;
        }
    }

    void Start()
    {
        LoadSettings();
        // Reapplying per scene matters because the far clip is set on whichever camera is
        // Camera.main at that moment.
        SceneManager.sceneLoaded += OnSceneLoaded;
        FirebaseLoad();
    }

    void FixedUpdate()
    {
        timer -= Time.fixedDeltaTime;

        if(timer < 0f)
        {
            timer = 600f;
            Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
        }
    }

    /// <summary>
    /// Registers fallbacks used until a fetch has been activated, then starts the first fetch.
    /// </summary>
    void FirebaseLoad()
    {
        Dictionary<string, object> defaults = new Dictionary<string, object>();

        defaults.Add("exp_online", 30);
        defaults.Add("max_players_online", 5);
        defaults.Add("exp_online_win", 100);
        defaults.Add("exp_base", 20);
        defaults.Add("exp_offline", 10);
        defaults.Add("exp_offline_win", 25);
        defaults.Add("money_online", 4);
        defaults.Add("money_win", 3);
        defaults.Add("money_base", 300);
        defaults.Add("energy_offline", 1);
        defaults.Add("energy_online", 3);
        defaults.Add("energy_return", 4);
        defaults.Add("cars_sale_money", 0);

        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);
        Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
    }

    /// <summary>
    /// Activating before each read makes any completed fetch take effect at the point of use.
    /// </summary>
    public float FirebaseGetFloat(string tag)
    {
        Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
        return (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(tag).DoubleValue;
    }

    public int FirebaseGetInt(string tag)
    {
        Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
        return (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(tag).LongValue;
    }


    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        LoadSettings();
    }

    public int GetCarsSale()
    {
        return FirebaseGetInt("cars_sale_money");
    }

    public int GetFinishExp(bool is_online, bool is_win)
    {
        // Key comes from both flags: online and winning gives exp_online_win, offline and not
        // winning gives exp_offline.
        string tag = "exp_" + (is_online ? "online" : "offline") + (is_win ? "_win" : string.Empty);
        return FirebaseGetInt(tag);
    }

    /// <summary>
    /// Base scales with level, then multiplies per flag; with defaults, level 3 online and winning
    /// gives 300 × 3 × 4 × 3 = 10800.
    /// </summary>
    public int GetFinishMoney(int level, bool is_online, bool is_win)
    {
        int money_base = FirebaseGetInt("money_base");
        int multiplier_win = FirebaseGetInt("money_win");
        int multiplier_online = FirebaseGetInt("money_online");

        int money = money_base * level;
        if (is_online) money *= multiplier_online;
        if (is_win) money *= multiplier_win;

        return money;
    }

    public int GetLevelTargetExp(int level)
    {
        int base_level = FirebaseGetInt("exp_base");
        // Quadratic in level: with exp_base 20, level 4 needs 16 × 20 + 50 = 370.
        return (level * level * base_level) + 50;
    }

    public int GetCostEnergy(bool is_online)
    {
        if (is_online) return FirebaseGetInt("energy_online");
        return FirebaseGetInt("energy_offline");
    }

    public int GetEnergyReturn()
    {
        return FirebaseGetInt("energy_return");
    }

    public void LoadSettings()
    {
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt(SETTINGS_QUALITY, 2));
        // Distance is stored as an index; default 2 gives (2 + 2) × 80 = 320 units of far clip,
        // with fog from 160 to 320.
        float distance = (PlayerPrefs.GetInt(SETTINGS_DISTANCE, 2) + 2) * 80;
        Camera.main.farClipPlane = distance;
        RenderSettings.fogStartDistance = distance / 2;
        RenderSettings.fogEndDistance = distance;
        
        LoadAudio();
    }

    public void MuteAudio()
    {
        // 0.001 converts to −60 dB.
        Audio.SetFloat("MusicVolume", Mathf.Log10(0.001f) * 20f);
        Audio.SetFloat("SoundsVolume", Mathf.Log10(0.001f) * 20f);
    }

    /// <summary>
    /// Slider values are linear gains turned into decibels by 20·log10; the music default 0.8 gives
    /// about −1.9 dB.
    /// </summary>
    public void LoadAudio()
    {
        Audio.SetFloat("MusicVolume", Mathf.Log10(PlayerPrefs.GetFloat(SETTINGS_MUSIC, 0.8f)) * 20f);
        Audio.SetFloat("SoundsVolume", Mathf.Log10(PlayerPrefs.GetFloat(SETTINGS_SOUNDS, 0.9f)) * 20f);
    }

    public void SaveSettings()
    {
        int qual = DropdownQuality.value;
        int dist = (int)Distance.value;
        PlayerPrefs.SetInt(SETTINGS_QUALITY, qual);
        PlayerPrefs.SetInt(SETTINGS_DISTANCE, dist);
        PlayerPrefs.SetFloat(SETTINGS_MUSIC, Music.value);
        PlayerPrefs.SetFloat(SETTINGS_SOUNDS, Sounds.value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads widgets from PlayerPrefs before showing. Without context it replaces all windows and
    /// moves the camera to position 4; with context it opens over the current screen.
    /// </summary>
    public void OpenSettings(bool context)
    {
        this.context = context;

        SoundsUI.main.PlayClick();

        DropdownQuality.value = PlayerPrefs.GetInt(SETTINGS_QUALITY, 2);
        Distance.value = PlayerPrefs.GetInt(SETTINGS_DISTANCE, 2);
        Sounds.value = PlayerPrefs.GetFloat(SETTINGS_SOUNDS, 0.9f);
        Music.value = PlayerPrefs.GetFloat(SETTINGS_MUSIC, 0.8f);

        if (!context)
        {
            Win.HideAll();
            GameManager.main.CameraPositionId = 4;
        }

        Win.WindowShow("window_settings");
    }

    /// <summary>
    /// Saving before loading makes the new values take effect on close; without context it returns
    /// to the menu and default camera.
    /// </summary>
    public void CloseSettings()
    {
        SoundsUI.main.PlayClick();

        SaveSettings();
        LoadSettings();

        if (!context)
        {
            Win.WindowShow("window_menu");
            GameManager.main.CameraPositionId = GameManager.main.CameraDefaultPosition;
        }

        Win.WindowHide("window_settings");
    }

    public void OpenTerms()
    {
        Application.OpenURL("https://studio.example/terms");
    }

    public void OpenPrivacy()
    {
        Application.OpenURL("https://studio.example/policy");
    }
}
