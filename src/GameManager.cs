/*
 * Keeps one persistent game controller that runs the menus, camera, player currencies and race
 * rewards across scene loads. Start reads money, energy, gems, level and experience from
 * PlayerPrefs, signs in through Google Play Games and opens the title windows. FixedUpdate then
 * eases the camera toward a named scene object and refreshes counters every five seconds. It also
 * raises at most one pending pop-up per tick, because each MessageShow sets the flag that
 * MessageCanShow checks. Race results are staged in the apply_ fields by FinishMake, may be
 * doubled by a rewarded ad, and are then added to the totals, saved and followed by a load of
 * scene 0 in FinishExit. Windows are shown and hidden by name through Win, and events go to
 * Firebase Analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using Firebase.Analytics;
using System.Net;
public class GameManager : MonoBehaviour
{
    public string Username = "Developer";
    public Text BatteryLevelLabel;
    public Image LoadingBar;
    /// <summary>
    /// Set while BeginLoadLevel is loading a scene and cleared to null once the load is done.
    /// </summary>
    private AsyncOperation loadingOperation;
    public GameMode gameMode;
    public MenuState menuMode;
    /// <summary>
    /// Counts down in fixed steps, so the battery label first updates after one second and then
    /// every five seconds.
    /// </summary>
    private float BatteryTimer = 1f;
    private Transform CameraTarget;
    /// <summary>
    /// Id of the "camera_position_&lt;id&gt;" object the camera eases toward; setting it is enough
    /// to move the camera, because FixedUpdate retargets whenever it differs from
    /// CameraPositionIdOld.
    /// </summary>
    public int CameraPositionId = 0;
    /// <summary>
    /// Starts at -1 so that any requested id counts as a change; BeginLoadLevel resets it to -1 to
    /// force a retarget after the menu scene loads.
    /// </summary>
    private int CameraPositionIdOld = -1;
    //Player Variables
    private int campos = 0;
    /// <summary>
    /// Persisted under the PlayerPrefs keys "money", "energy", "gems", "level" and "exp" by
    /// SavePoints.
    /// </summary>
    protected int Money;
    protected int Energy;
    protected int Gems;
    protected int Level;
    protected int Experience;
    /// <summary>
    /// Set only by the sign-in callback or its failure path; gates the online counter refresh and
    /// every achievement unlock.
    /// </summary>
    public bool isAuth = false;
    public bool inGame = false;
    //Canvas
    Text OnlineLabel;
    public Canvas canvas;
    public GameObject ui_finish_stars;
    public GameObject ui_finish_money_place;
    public GameObject ui_finish_gems_place;
    public GameObject ui_finish_energy_place;
    /// <summary>
    /// When true, opening the in-race mini menu or leaving the race leaves Time.timeScale
    /// untouched.
    /// </summary>
    public bool is_game_online = false;
    public bool is_game_winner = false;
    public Button uiButtonMiniRestart;
    public Image uiLevelExp;
    public Text uiFps;
    public int CameraDefaultPosition;
    public Animator HintAnimator;
    public Animator LoadingAnimator;
    public Text HintText;
    public Text RequireEnergyStart;
    public Camera MainCamera;
    public Button[] OnlineButtons;

    public Animator ServicesConnectedMessage;
    /// <summary>
    /// Same countdown scheme as BatteryTimer: the first counter refresh comes after one second,
    /// then every five seconds.
    /// </summary>
    private float CountersUpdate = 1f;
    private string message_name = String.Empty;
    /// <summary>
    /// Singleton reference assigned by the first instance in Awake.
    /// </summary>
    public static GameManager main = null;
    /// <summary>
    /// Sum of per-frame FPS samples and the count of those samples, averaged and reset in Update.
    /// </summary>
    private float fps_result = 0f;
    private float fps_counters = 0f;
    /// <summary>
    /// True while a pop-up is open; it blocks further pop-ups until MessageHide, EnergyAddClose,
    /// LevelUpClose or ThanksAdClose clears it.
    /// </summary>
    private bool message_is_show = false;
    private bool hint_show = false;
    /// <summary>
    /// FIFO queue of hint texts; HintMake shows them one at a time from index 0.
    /// </summary>
    private List<string> hints = new List<string>();
    private string hint_name = String.Empty;
    private float hint_timer = 6f;
    private bool showLoading = true;
    public GarageController garage;
    /// <summary>
    /// Energy granted by AddEnergy that has not yet been shown; a positive value makes FixedUpdate
    /// open the energy-add window.
    /// </summary>
    private int say_energy = 0;
    private bool rmm_opened;
    /// <summary>
    /// Raw response text from the online counter request, written by the download callback and read
    /// on the next UpdateOnlineCounters call.
    /// </summary>
    private string online_count = String.Empty;
    /// <summary>
    /// Race rewards staged by FinishMake, possibly doubled by OnAdRewarded, and added to the totals
    /// only in FinishExit.
    /// </summary>
    private int apply_money = 0;
    private int apply_energy = 0;
    private int apply_gems = 0;
    private int apply_exp = 0;
    private bool debug_show;
    private bool show_thanks_ad;
    /// <summary>
    /// Set by the energy ad reward so that the next Update refreshes the labels and writes
    /// PlayerPrefs.
    /// </summary>
    private bool need_save;

    #region main variables
    /// <summary>
    /// Cycles between 1 and 2 through ModeNext and ModePrev; PlayOffline acts only on 1.
    /// </summary>
    public int current_racemode = 1;

    #endregion
    #region getters
    public int GetEnergy { get { return Energy; } }
    public int GetMoney { get { return Money; } }
    public int GetGems { get { return Gems; } }
    public int GetLevel { get { return Level; } }
    #endregion
    /// <summary>
    /// The first instance becomes main and survives scene loads; any later copy destroys its own
    /// GameObject, so scenes can each contain one without duplicating state.
    /// </summary>
    public void Awake()
    {
        if (main != null)
        {
            Destroy(gameObject);
        }

        if (main == null)
        {
            main = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    void Start()
    {
        MainCamera = Camera.main;
        // Camera.main belongs to the loaded scene, so the reference is refreshed after every load
        // to keep the FixedUpdate camera easing working.
        SceneManager.sceneLoaded += OnSceneLoaded;

        // First-run defaults are level 0, energy 20, money 10000 and gems 4; level 0 makes
        // FixedUpdate show the welcome message and raise the level to 1.
        Level = PlayerPrefs.GetInt("level", 0);
        Energy = PlayerPrefs.GetInt("energy", 20);
        Money = PlayerPrefs.GetInt("money", 10000);
        Gems = PlayerPrefs.GetInt("gems", 4);
        Experience = PlayerPrefs.GetInt("exp", 0);
        Application.targetFrameRate = 60;

        SetCameraTarget(CameraDefaultPosition);
        WindowOpen("window_title");
        Win.WindowShow("ui_buttons_main");
        Win.WindowShow("ui_open_car_selector");

        // Activate makes Play Games the active Social platform, so the Social.localUser calls in
        // gpAuth go through it.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // gpAuth sets CameraPositionId to 0; the first counter tick in FixedUpdate then puts it
        // back to CameraDefaultPosition.
        gpAuth();

        UpdatePoints();
    }
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        MainCamera = Camera.main;
    }
    public void FixedUpdate()
    {
        if (Input.GetKeyDown(KeyCode.F1)) Time.timeScale = 1f;
        if (Input.GetKeyDown(KeyCode.F2)) Time.timeScale = 0.2f;

        BatteryTimer -= Time.fixedDeltaTime;
        CountersUpdate -= Time.fixedDeltaTime;
        if (BatteryTimer < 0f)
        {
            CheckBattery();
            BatteryTimer = 5f;
        }

        if (CameraTarget != null)
        {
            // The Lerp factor is fixedDeltaTime * speed; with a 0.02 s step the camera closes 12%
            // of the gap per step, or 40% when it is more than 5 units away.
            float speed = 6f; // cinematic mode
            if (Vector3.Distance(MainCamera.transform.position, CameraTarget.transform.position) > 5f)
            {
                speed = 20f; // fast
            }

            MainCamera.transform.position = Vector3.Lerp(MainCamera.transform.position, CameraTarget.transform.position, Time.fixedDeltaTime * speed);
            MainCamera.transform.rotation = Quaternion.Lerp(MainCamera.transform.rotation, CameraTarget.transform.rotation, Time.fixedDeltaTime * speed);
        }

        if (CountersUpdate < 0)
        {
            CountersUpdate = 5f;
            UpdateOnlineCounters();
            UpdatePoints();
            // With zero energy the in-race restart button is disabled, matching the one-energy
            // cost charged by RestartRace.
            uiButtonMiniRestart.interactable = Energy > 0;

            if (CameraPositionId <= 0)
            {
                CameraPositionId = CameraDefaultPosition;
            }
        }

        if (CameraPositionId != CameraPositionIdOld)
        {
            SetCameraTarget(CameraPositionId);
        }

        // Pop-up order is thanks-ad, level-up, energy-add, then welcome; each one calls
        // MessageShow, which makes MessageCanShow false for the checks after it in the same tick.
        if (MessageCanShow() && show_thanks_ad)
        {
            show_thanks_ad = false;
            FirebaseAnalytics.LogEvent("message_open", "name", "window_thanksad");
            MessageShow("window_thanksad");
        }

        if (MessageCanShow() && Experience > SettingsController.main.GetLevelTargetExp(Level))
        {
            // Example: reaching level 3 grants 2000*2 = 4000 money, 2*4 = 8 energy and 2 gems.
            // LevelUp resets Experience to 0, so experience above the target is not carried over.
            Level++;
            LevelUp(2000 * (Level - 1), (Level - 1) * 4, Level - 1);
        }

        if (MessageCanShow() && say_energy > 0)
        {
            EnergyAddOpen();
            MessageShow("window_energyadd");
            say_energy = 0;
        }

        // Level is below 1 only on the first run from the PlayerPrefs default; the welcome pop-up
        // sets it to 1 and saves at once, so it appears once.
        if (MessageCanShow() && Level < 1)
        {
            Level = 1;
            MessageShow("window_welcome");

            UpdatePoints();
            SavePoints();
        }

        hint_timer -= Time.fixedDeltaTime;
        HintMake();

        if (Energy < 0)
        {
            // Queues a hint and clamps energy at 0 if any path has pushed it negative, such as
            // SpendPoints.
            HintShow("Energy strange,\nmake correction to Zero");
            Energy = 0;
        }
    }

    public void Update()
    {
        // Each frame adds 1/deltaTime; once more than 60 samples are collected, the mean is shown.
        // For example, 61 frames at 60 FPS display 60.
        fps_counters++;
        fps_result = fps_result + (1f / Time.deltaTime);

        if (fps_counters > 60)
        {
            uiFps.text = ((int)(fps_result / fps_counters)).ToString();
            fps_result = 0f;
            fps_counters = 0f;
        }

        // The energy ad reward only raises this flag, so the label refresh and PlayerPrefs write
        // happen here on the next frame.
        if(need_save)
        {
            need_save = false;
            UpdatePoints();
            SavePoints();
        }
    }
    public bool MessageCanShow()
    {
        return !message_is_show && !inGame;
    }
    /// <summary>
    /// Only one window name is tracked, so MessageHide hides the most recently shown pop-up.
    /// </summary>
    public void MessageShow(String name)
    {
        FirebaseAnalytics.LogEvent("message_open", "name", name);
        message_is_show = true;
        Win.WindowShow(name);
        SoundsUI.main.PlayNotify();
        message_name = name;
    }
    public void MessageHide()
    {
        FirebaseAnalytics.LogEvent("message_close", "name", message_name);
        message_is_show = false;
        Win.WindowHide(message_name);
        SoundsUI.main.PlayClick();
    }
    public void HintShow(String hint)
    {
        hints.Add(hint);
    }
    /// <summary>
    /// Runs every fixed step. When the timer expires it only frees the slot; the hide animation is
    /// triggered by HintHide, which also cuts the timer to two seconds before the next queued hint
    /// shows for twelve seconds.
    /// </summary>
    public void HintMake()
    {
        if (hint_show)
        {
            if (hint_timer <= 0f)
            {
                hint_show = false;
            }
        }
        else
        {
            if (hints.Count > 0)
            {
                hint_name = hints[0];
                HintAnimator.SetTrigger("show");
                HintText.text = hint_name;

                hint_show = true;
                hint_timer = 12f;
                hints.RemoveAt(0);
            }
        }
    }
    public void HintHide()
    {
        hint_timer = 2f;
        HintAnimator.SetTrigger("hide");
    }
    public void UpdatePoints()
    {
        Canvas.ForceUpdateCanvases();

        Win.FillText("ui_energy_count", Energy.ToString());
        Win.FillText("ui_money_count", Money.ToString());
        Win.FillText("ui_gem_count", Gems.ToString());
        Win.FillText("ui_level_count", Level.ToString());
        Win.FillText("ui_mini_money", Money.ToString());
        Win.FillText("ui_mini_energy", Energy.ToString());
        // Float division gives the bar fraction; for example, 50 experience against a target of
        // 200 fills 0.25.
        uiLevelExp.fillAmount = (float)Experience / SettingsController.main.GetLevelTargetExp(Level);

        // Shows the energy a race start needs, matching the Energy >= Level check in PlayOffline.
        RequireEnergyStart.text = "-" + Level;

        Canvas.ForceUpdateCanvases();
        // Turning each ContentSizeFitter off and on forces it to re-measure the new label texts;
        // FindObjectsOfType scans the whole scene on each call.
        ContentSizeFitter[] components = UnityEngine.Object.FindObjectsOfType<ContentSizeFitter>();
        for (int i = 0; i < components.Length; i++)
        {
            components[i].enabled = false;
            components[i].enabled = true;
        }
    }
    /// <summary>
    /// If no object carries that name, the previous target stays, but the id is still recorded so
    /// FixedUpdate does not search again every tick.
    /// </summary>
    public void SetCameraTarget(int id)
    {
        GameObject target = GameObject.Find("camera_position_" + id);
        if (target)
        {
            CameraTarget = target.transform;
        }
        CameraPositionIdOld = id;
    }
    /// <summary>
    /// The label is cleared first, so it stays empty for any status other than charging or not
    /// charging; batteryLevel is 0 to 1, so 0.57 shows as 57%.
    /// </summary>
    public void CheckBattery()
    {
        BatteryLevelLabel.text = String.Empty;

        if (SystemInfo.batteryStatus == BatteryStatus.NotCharging)
        {
            BatteryLevelLabel.text = SystemInfo.batteryLevel * 100f + "%";
        }

        if (SystemInfo.batteryStatus == BatteryStatus.Charging)
        {
            BatteryLevelLabel.text = "<color=#4A4>" + SystemInfo.batteryLevel * 100f + "%</color>";
        }
    }
    public void LoadScene(int id, bool show_loading)
    {
        // Stored in a field because the BeginLoadLevel coroutine reads it across frames.
        showLoading = show_loading;

        if (showLoading)
        {
            UpdateLoadingBar(0f);
            Win.WindowShow("window_loading");
        }

        StartCoroutine(BeginLoadLevel(id));
    }
    public void LoadScene(int id)
    {
        LoadScene(id, true);
    }
    IEnumerator BeginLoadLevel(int scene)
    {
        Win.HideAll();

        if (showLoading)
        {
            LoadingAnimator.SetTrigger("show");
        }

        loadingOperation = SceneManager.LoadSceneAsync(scene);

        while (!loadingOperation.isDone)
        {
            if (showLoading)
            {
                // Unity's async load progress stops at 0.9 until activation, so it is scaled to
                // fill the bar; for example, 0.45 becomes 0.5.
                float progress = Mathf.Clamp01(loadingOperation.progress / 0.9f);
                UpdateLoadingBar(progress);
            }
            yield return null;
        }

        UpdateLoadingBar(1f);
        loadingOperation = null;

        if (showLoading)
        {
            LoadingAnimator.SetTrigger("hide");
        }

        // Scene 0 is treated as the menu: the camera returns to the default position and inGame
        // becomes false, which lets queued pop-ups appear again; any other scene counts as a race.
        if (scene == 0)
        {
            Win.WindowShow("window_menu");
            Win.WindowShow("window_start");

            CameraPositionIdOld = -1;
            CameraPositionId = CameraDefaultPosition;
            inGame = false;
            MusicController.main.Stop();
        }
        else
        {
            inGame = true;
            MusicController.main.Stop();
            Win.WindowShow("window_minimenu");
        }
    }
    private void UpdateLoadingBar(float progress)
    {
        LoadingBar.fillAmount = progress;
    }
    /// <summary>
    /// Looks up the play button, name label and avatar by object name before signing in, so those
    /// objects must exist in the current scene. The button stays disabled as "WAIT..." until the
    /// callback or the catch block re-enables it as "LOG IN".
    /// </summary>
    public void gpAuth()
    {
        CameraPositionId = 0;
        Button ButtonPlay = GameObject.Find("ui_button_play").GetComponent<Button>();
        Text username = GameObject.Find("ui_player_username").GetComponent<Text>();
        Image avatar = GameObject.Find("ui_player_avatar").GetComponent<Image>();
        Win.HideAll();
        Win.WindowShow("window_menu");

        ButtonPlay.transform.Find("text").GetComponent<Text>().text = "WAIT...";
        ButtonPlay.interactable = false;

        try
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("AUTH TRUE");
                    isAuth = true;
                    Username = Social.localUser.userName;
                    username.text = Social.localUser.userName.ToUpper();
                    try
                    {
                        // Builds a sprite covering the whole profile image with a centred pivot;
                        // any exception leaves the current avatar as it was.
                        avatar.sprite = Sprite.Create(Social.localUser.image, new Rect(0f, 0f, Social.localUser.image.width, Social.localUser.image.height), new Vector2(0.5f, 0.5f));
                    }
                    catch (Exception e)
                    {
                    }

                    // Online features are enabled only after a successful sign-in and disabled on
                    // failure.
                    foreach (Button obj in OnlineButtons)
                    {
                        obj.interactable = true;
                    }

                    PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_SIGN_IN", null);
                    GarageController.main.CheckCarsAchievements();
                    ServicesConnectedMessage.SetTrigger("show");
                }
                else
                {
                    isAuth = false;
                    Debug.Log("AUTH FALSE");
                    foreach (Button obj in OnlineButtons)
                    {
                        obj.interactable = false;
                    }
                }

                ButtonPlay.transform.Find("text").GetComponent<Text>().text = "LOG IN";
                ButtonPlay.interactable = true;
            });
        }
        catch (Exception e)
        {
            // Reached only if Authenticate throws synchronously; it also moves the camera to
            // position 5.
            isAuth = false;
            Debug.Log("AUTH FALSE");
            CameraPositionId = 5;
            ButtonPlay.transform.Find("text").GetComponent<Text>().text = "LOG IN";
            ButtonPlay.interactable = true;
        }
    }
    public void gpAuthCancel()
    {
        Win.WindowHide("window_login");
        Win.WindowShow("window_menu");
        CameraPositionId = CameraDefaultPosition;
        Text username = GameObject.Find("ui_player_username").GetComponent<Text>();
        username.text = "PLAYER";
    }

    public void RateOpen()
    {
        SoundsUI.main.PlayClick();
        Win.WindowHide("window_rate");
        FirebaseAnalytics.LogEvent("rate_make");
        // Adds 86400 seconds (one day) to EnergyTool's targetRate before opening the store page.
        EnergyTool.main.targetRate += 86400f;
        Application.OpenURL("market://details?id=com.galbevo.carsonline");
    }

    public void RateLater()
    {
        SoundsUI.main.PlayClick();
        Win.WindowHide("window_rate");
        FirebaseAnalytics.LogEvent("rate_later");
    }

    public void RateWindowOpen()
    {
        SoundsUI.main.PlayClick();
        FirebaseAnalytics.LogEvent("rate_open");
        Win.WindowShow("window_rate");
    }

    public void GameExit()
    {
        FirebaseAnalytics.LogEvent("app_close");
        Application.Quit();
    }

    public void GameExitOpen()
    {
        SoundsUI.main.PlayClick();
        Win.WindowShow("window_exit");
        Win.WindowHide("window_menu");
        AdManager.main.PlayVideo();
        // Moves the camera to position 7 while the exit window is open; GameExitClose returns it
        // to the default.
        CameraPositionId = 7;
    }
    public void GameExitClose()
    {
        SoundsUI.main.PlayClick();
        Win.WindowHide("window_exit");
        Win.WindowShow("window_menu");
        CameraPositionId = CameraDefaultPosition;
    }
    /// <summary>
    /// Shows the count fetched by the previous call, then sends two requests: one reporting the
    /// escaped username and one fetching a new count. The new count reaches the label only on the
    /// next call, because its callback writes online_count asynchronously. The panel is hidden
    /// while the count is empty, whitespace or "0".
    /// </summary>
    public void UpdateOnlineCounters()
    {
        if (!isAuth) { return; }
        CanvasGroup onlinePanel = GameObject.Find("ui_online_panel").GetComponent<CanvasGroup>();
        GameObject obj = GameObject.Find("ui_online_counter");

        if (obj)
        {
            Text onlineText = obj.GetComponent<Text>();
            if (online_count.Trim() != string.Empty && online_count != "0")
            {
                onlineText.text = online_count + " <size=20>ONLINE</size>";
                onlinePanel.alpha = 1f;
            }
            else
            {
                onlinePanel.alpha = 0f;
            }
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadStringAsync(new Uri("http://counters.galbevo.example/set.php?game=1&mode=0&user=" + Uri.EscapeDataString(Username ?? string.Empty)));
                }

                using (var client = new WebClient())
                {
                    client.DownloadStringAsync(new Uri("http://counters.galbevo.example/get.php?game=1"));
                    client.DownloadStringCompleted += (sender, e) =>
                    {
                        // Stores the response only when there was no error, so a failed fetch
                        // keeps the last count.
                        if (e.Error == null && e.Result != null) online_count = e.Result;
                    };
                }
            }
            catch(Exception e)
            {
                onlineText.text = "...";
            }
        }
    }
    #region social
    public void OpenLeaderboard()
    {
        FirebaseAnalytics.LogEvent("open_leaderboard");
        SoundsUI.main.PlayClick();
        Social.ShowLeaderboardUI();
    }
    public void OpenAchievements()
    {
        FirebaseAnalytics.LogEvent("open_achievements");
        SoundsUI.main.PlayClick();
        Social.ShowAchievementsUI();
    }
    #endregion
    public void EnergyLow()
    {
        FirebaseAnalytics.LogEvent("energy_low");
        SoundsUI.main.PlayClick();
        MessageShow("window_energylow");
    }
    public void EnergyLowClose()
    {
        SoundsUI.main.PlayClick();
        MessageHide();
    }
    public void OpenGarage()
    {
        SoundsUI.main.PlayCardown();
        FirebaseAnalytics.LogEvent("garage_open");
        if (garage) { garage.OpenAutoInfo(); }
        Win.WindowHide("ui_buttons_main");
    }
    public void GarageNext()
    {
        SoundsUI.main.PlayCardown();
        if (garage) { garage.NextAuto(); }
    }
    public void GaragePrev()
    {
        SoundsUI.main.PlayCardown();
        if (garage) { garage.PrevAuto(); }
    }
    public void CloseGarage()
    {
        FirebaseAnalytics.LogEvent("garage_close");
        SoundsUI.main.PlayClick();
        if (garage) { garage.CloseAutoInfo(); }
        Win.WindowShow("ui_buttons_main");
    }
    /// <summary>
    /// Each open starts at mode 1; ModeApplyUI then moves the camera to position 11.
    /// </summary>
    public void OpenRaceModeSelector()
    {
        SoundsUI.main.PlayClick();
        FirebaseAnalytics.LogEvent("racemode_open");
        current_racemode = 1;
        Win.WindowHide("ui_buttons_main");
        Win.WindowHide("ui_open_car_selector");
        Win.WindowShow("window_selectmode");

        ModeApplyUI();

        menuMode = MenuState.RaceSelect;
    }
    public void CloseRaceModeSelector()
    {
        SoundsUI.main.PlayClick();
        FirebaseAnalytics.LogEvent("racemode_close");
        Win.WindowShow("ui_buttons_main");
        Win.WindowShow("ui_open_car_selector");
        Win.WindowHide("window_selectmode");
        CameraPositionId = CameraDefaultPosition;

        menuMode = MenuState.Main;
    }
    public void ModeNext()
    {
        SoundsUI.main.PlayClick();
        // Wraps within 1..2: from 2 the value goes to 3 and back to 1. ModePrev wraps 1 to 2 the
        // same way.
        current_racemode++;
        if (current_racemode > 2)
        {
            current_racemode = 1;
        }
        ModeApplyUI();
    }
    public void ModePrev()
    {
        SoundsUI.main.PlayClick();
        current_racemode--;
        if (current_racemode < 1)
        {
            current_racemode = 2;
        }
        ModeApplyUI();
    }
    public void ModeApplyUI()
    {
        // Each mode has its own camera spot: mode 1 uses position 11 and mode 2 uses position 12.
        CameraPositionId = 10 + current_racemode;
        // Titles come from LangController with the English text as a fallback.
        if (current_racemode == 1) Win.FillText("ui_mode_title", LangController.main.Get("mode_time", "BEST TIME"));
        if (current_racemode == 2) Win.FillText("ui_mode_title", LangController.main.Get("mode_drift", "DRIFTING"));
        if (current_racemode == 3) Win.FillText("ui_mode_title", LangController.main.Get("mode_collect", "COLLECT"));
    }
    public void PlayOffline()
    {
        SoundsUI.main.PlayClick();
        if (current_racemode == 1)
        {
            // Starting needs at least Level energy, so a level 5 player needs 5 or more; the
            // editor skips the check. CloseRaceModeSelector runs first to restore the main
            // buttons, camera and menu state.
            if (Energy >= Level || Application.isEditor)
            {
                FirebaseAnalytics.LogEvent("maps_open");
                CloseRaceModeSelector();
                MapsController.main.OpenMapSelector();
            }
            else
            {
                EnergyLow();
            }
        }
    }
    public void AddEnergy(int count, float timeDiff)
    {
        Debug.Log("add energy: " + count);
        // Energy is added only while it is below 30, but one grant can still pass that: 28 plus 5
        // gives 33. The save and the analytics event run in either case.
        if (Energy < 30 /* No more than 30*/)
        {
            Energy += count;
            say_energy += count;

            UpdatePoints();
        }

        FirebaseAnalytics.LogEvent("energy_add", "energy", Energy);
        SavePoints();
    }

    public void EnergyAddOpen()
    {
        SoundsUI.main.PlayNotify();
        // Shows the accumulated grant, clears it, and hides the low-energy window in case it was
        // open.
        Win.FillText("ui_count_energyadd", say_energy.ToString());
        say_energy = 0;
        Win.WindowHide("window_energylow");
    }

    public void EnergyAddClose()
    {
        SoundsUI.main.PlayClick();
        Win.WindowHide("window_energyadd");
        // This window is closed directly rather than through MessageHide, so the flag is cleared
        // here.
        message_is_show = false;
    }
    public void RaceMiniMenuToggle()
    {
        // Pauses time only in offline races and mutes audio while the mini menu is open; closing
        // it restores both.
        uiButtonMiniRestart.interactable = Energy > 0;

        if (rmm_opened)
        {
            Win.WindowHide("ui_game_minimenu");
            rmm_opened = false;
            SoundsUI.main.PlayClick();
            if (!is_game_online)
            {
                Time.timeScale = 1f;
            }
            SettingsController.main.LoadAudio();
        }
        else
        {
            Win.WindowShow("ui_game_minimenu");
            rmm_opened = true;
            SoundsUI.main.PlayClick();
            if (!is_game_online)
            {
                Time.timeScale = 0f;
            }
            SettingsController.main.MuteAudio();
        }
    }
    public void Finished(String result, int stars = -1, float koeff = 1.0f)
    {
        // Experience and money come from SettingsController, scaled by koeff and rounded, so 300
        // with koeff 1.5 gives 450.
        float exp = SettingsController.main.GetFinishExp(is_game_online, is_game_winner);
        exp = Mathf.Round(exp * koeff);
        float money = SettingsController.main.GetFinishMoney(Level, is_game_online, is_game_winner);

        money = Mathf.Round(money * koeff);

        // A win grants 2 energy online or 1 offline, and a loss grants 0. When a winner has less
        // energy than Level, the value becomes Level minus that base: an offline winner at level 5
        // with 2 energy gets 5 - 1 = 4.
        int energy = (is_game_winner ? (is_game_online ? 2 : 1) : 0);
        if (is_game_winner && Energy < Level)
        {
            energy = Level - energy;
        }

        FinishMake(result, stars, (int)money, energy, 0, (int)exp);
        FirebaseAnalytics.LogEvent("finished", "online", is_game_online.ToString());
    }
    /// <summary>
    /// With debug true the window is filled and shown, but nothing is staged, so DebugWinOffline
    /// and DebugWinOnline never change the totals.
    /// </summary>
    public void FinishMake(String result, int stars, int money, int energy, int gems, int exp, bool debug = false)
    {
        debug_show = false;
        Win.HideAll();
        ui_finish_money_place.SetActive(money > 0);
        ui_finish_gems_place.SetActive(gems > 0);
        ui_finish_energy_place.SetActive(energy > 0);
        ui_finish_stars.SetActive(stars >= 0);

        Win.FillText("ui_finish_money", money.ToString());
        Win.FillText("ui_finish_energy", energy.ToString());
        Win.FillText("ui_finish_gem", gems.ToString());
        Win.FillText("ui_finish_place", result);

        // Stars 1..3 are shown up to the count; for example, 2 shows star1 and star2 and hides
        // star3.
        for (int i = 1; i <= 3; i++)
        {
            if (i <= stars)
            {
                Win.WindowShow("ui_finish_star" + i);
            }
            else
            {
                Win.WindowHide("ui_finish_star" + i);
            }
        }

        // Rewards are only staged here; FinishExit adds them later, which lets a rewarded ad
        // double them first.
        if (!debug)
        {
            apply_money = money;
            apply_exp = exp;
            apply_gems = gems;
            apply_energy = energy;

            UpdatePoints();
            UpdateOnlineCounters();
        }
        Win.WindowShow("window_finish");
    }
    public void FinishNext()
    {
        FirebaseAnalytics.LogEvent("finished_next");
        FinishExit();
    }
    public void FinishViewAd()
    {
        FirebaseAnalytics.LogEvent("finished_ad");
        // In the editor a test ad window stands in for the real ad, and its close buttons call
        // OnAdRewarded.
        if (Application.isEditor)
        {
            DebugAd(RewardFor.Reward2x);
            return;
        }

        AdManager.main.PlayRewarded(RewardFor.Reward2x);
    }

    /// <summary>
    /// A watched 2x ad doubles the staged rewards, so 3000 money becomes 6000; the energy ad adds
    /// one energy at once. A Reward2x call always ends with FinishExit, watched or not, so the
    /// staged rewards are applied exactly once.
    /// </summary>
    public void OnAdRewarded(bool result, RewardFor rewardType)
    {
        if (result)
        {
            if (rewardType == RewardFor.Reward2x)
            {
                apply_exp *= 2;
                apply_gems *= 2;
                apply_money *= 2;
                apply_energy *= 2;
                ThanksAdOpen(LangController.main.Get("ad_earn_2x", "You earn X2 reward!"), "Thanks for Watching");
                if (isAuth)
                {
                    PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_REWARD_2X", null);
                }
            }

            if (rewardType == RewardFor.RewardEnergy1)
            {
                Energy++;
                ThanksAdOpen(LangController.main.Get("ad_earn_1e", "You earn +1 energy!"), "Thanks for Watching");
                need_save = true;
                if (isAuth)
                {
                    PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_REWARD_ENERGY", null);
                }
            }
        }

        if (rewardType == RewardFor.Reward2x)
        {
            FinishExit();
        }
    }
    /// <summary>
    /// The staged rewards are zeroed right after being added, so a second call adds nothing; the
    /// menu scene load starts before the totals are saved.
    /// </summary>
    public void FinishExit()
    {
        Win.HideAll();

        Money += apply_money;
        Experience += apply_exp;
        Gems += apply_gems;
        Energy += apply_energy;
        apply_money = apply_exp = apply_gems = apply_energy = 0;

        LoadScene(0);

        SavePoints();
    }
    public void SavePoints()
    {
        PlayerPrefs.SetInt("money", Money);
        PlayerPrefs.SetInt("exp", Experience);
        PlayerPrefs.SetInt("gems", Gems);
        PlayerPrefs.SetInt("energy", Energy);
        PlayerPrefs.SetInt("level", Level);
        PlayerPrefs.Save();
    }
    public void ToogleDebug()
    {
        if (debug_show)
        {
            Win.WindowHide("window_debug");
            debug_show = false;
        }
        else
        {
            Win.WindowShow("window_debug");
            debug_show = true;
        }
    }
    public void DebugWinOffline()
    {
        FinishMake("02:00.00", 2, 3000, 2, 0, 50, true);
    }
    public void DebugWinOnline()
    {
        FinishMake("1 PLACE", -1, 6000, 2, 0, 100, true);
    }

    public void DebugAd(RewardFor reward) {
        Win.WindowShow("window_testad");
        // Records the reward type on AdManager so the test close buttons can pass it back to
        // OnAdRewarded.
        AdManager.main.rewardFor = reward;
    }
    public void DebugAdCloseViewed() {
        SoundsUI.main.PlayClick();
        Win.WindowHide("window_testad");

        OnAdRewarded(true, AdManager.main.rewardFor);
    }
    public void DebugAdCloseNotViewed() { 
        SoundsUI.main.PlayClick();
        Win.WindowHide("window_testad");

        OnAdRewarded(false, AdManager.main.rewardFor);
    }

    /// <summary>
    /// Leaving a race costs no energy; it restores the time scale for offline play, restores the
    /// audio and returns to the menu.
    /// </summary>
    public void LeaveRace()
    {
        SettingsController.main.LoadAudio();
        FirebaseAnalytics.LogEvent("map_leave", "racetime", RaceController.main.GetRaceTime);
        if (!is_game_online)
        {
            Time.timeScale = 1f;
        }
        SoundsUI.main.PlayClick();
        rmm_opened = false;
        Win.WindowHide("ui_game_minimenu");
        LoadScene(0);
    }

    /// <summary>
    /// Subtracts the amounts as given, so totals can go below zero. Negative energy is reset to 0
    /// by FixedUpdate, and energy below 1 triggers the zero-energy achievement and event.
    /// </summary>
    public void SpendPoints(int spend_money, int spend_gems, int spend_energy, bool play_sound = true)
    {
        Debug.Log("Spend points money:" + spend_money + ", gems:" + spend_gems + ", energy:" + spend_energy);
        if (play_sound) SoundsUI.main.PlayPurchased();
        Money -= spend_money;
        Gems -= spend_gems;
        Energy -= spend_energy;

        UpdatePoints();
        SavePoints();

        if(Energy < 1)
        {
            if(isAuth)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("ACHIEVEMENT_ID_ENERGY_ZERO", null);
            }
            FirebaseAnalytics.LogEvent("energy_zero");
        }
    }

    public void RestartRace()
    {
        // A restart costs one energy regardless of level. The race, car and countdown are then
        // reset, car control is switched off, and time runs at normal speed.
        Energy--;
        UpdatePoints();
        SavePoints();

        FirebaseAnalytics.LogEvent("map_restart", "racetime", RaceController.main.GetRaceTime);
        RaceController.main.RestartRace();
        MapsController.main.RestartCar();
        CarController.main.ClearMovement();
        CarController.main.Control = false;
        CountdownTool.main.Restart();
        Time.timeScale = 1f;
        SoundsUI.main.PlayClick();
        rmm_opened = false;
        Win.WindowHide("ui_game_minimenu");
        uiButtonMiniRestart.interactable = Energy > 0;
    }

    /// <summary>
    /// Adds the level rewards and zeroes Experience; the caller has already raised Level, so the
    /// window shows the new level.
    /// </summary>
    public void LevelUp(int money, int energy, int gems)
    {
        Money += money;
        Energy += energy;
        Gems += gems;
        Experience = 0;

        Win.FillText("ui_levelup_level", Level.ToString());
        Win.FillText("ui_levelup_money", "+ " + money.ToString());
        Win.FillText("ui_levelup_energy", "+ " + energy.ToString());
        Win.FillText("ui_levelup_gems", "+ " + gems.ToString());

        SavePoints();
        UpdatePoints();
        MessageShow("window_levelup");
    }

    public void MakedPurchase(int money, int energy, int gems)
    {
        Money += money;
        Energy += energy;
        Gems += gems;
        SavePoints();
        UpdatePoints();
    }

    public void LevelUpClose()
    {
        Win.WindowHide("window_levelup");
        message_is_show = false;
    }
    /// <summary>
    /// Only fills the texts and raises a flag; FixedUpdate shows the window once no other pop-up is
    /// open and no race is running.
    /// </summary>
    public void ThanksAdOpen(String title, String caption = "Thanks for Watching")
    {
        Win.FillText("ui_thanksad_title", title);
        Win.FillText("ui_thanksad_caption", caption);

        show_thanks_ad = true;
    }
    public void ThanksAdClose()
    {
        Win.WindowHide("window_thanksad");
        message_is_show = false;
    }
    public void OnCarFly()
    {
        // The flag is stored in PlayerPrefs, so the in-air hint appears once per install.
        int shown = PlayerPrefs.GetInt("hint_air", 0);
        if (shown == 0)
        {
            HintShow(LangController.main.Get("hit_rotate", "Try rotate device, \nfor control your car in fly"));
            PlayerPrefs.SetInt("hint_air", 1);
        }
    }
    //Анаологи затычки для аналитики
    public void WindowOpen(String name)
    {
        // Logs the window name to Firebase Analytics before showing it; WindowClose mirrors this
        // for hiding.
        FirebaseAnalytics.LogEvent("window_open", "name", name);
        Win.WindowShow(name);
    }
    public void WindowClose(String name)
    {
        FirebaseAnalytics.LogEvent("window_close", "name", name);
        Win.WindowHide(name);
    }
    public void LogEvent(string eventName)
    {
        // Writes the event name to the Unity log and also sends it to Firebase Analytics as a
        // plain event.
        Debug.Log("Event: " + eventName);
        FirebaseAnalytics.LogEvent(eventName);
    }
}
