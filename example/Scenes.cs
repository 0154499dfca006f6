// The engine's part: builds the game's scenes and prefabs as blank placeholders with the names,
// tags, components and inspector fields the game's scripts look up. Nothing here is drawn.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scenes
{
    public const int MenuCameraDefault = 6;
    static readonly int[] CameraIds = { 1, 2, 3, 4, 5, 6, 7, 8, 11, 12, 30, 31 };
    static GameObject mapItem, starItem, colorItem, customItem;

    /// <summary>A fresh start: empty engine, the save file read, prefabs registered, root and menu built.</summary>
    public static void Start(string saveFile)
    {
        Engine.Reset();
        foreach (var f in typeof(GameManager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!f.IsLiteral && !f.IsInitOnly && (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsInterface))
                f.SetValue(null, null);
        UnityEngine.Random.InitState(1);
        PlayerPrefs.Open(saveFile);
        Engine.Build(Prefabs);
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = Race;
        Engine.Build(Root);
        Engine.LoadScene(0);
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    static GameObject UI(string name, Transform parent, params Type[] types) => Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
    static GameObject At(GameObject g, float x, float y, float z) { g.transform.localPosition = new Vector3(x, y, z); return g; }
    static Text Label(string name, Transform parent, string text = "") { var t = UI(name, parent, typeof(Text)).GetComponent<Text>(); t.text = text; return t; }
    /// <summary>A button, joined to the method it stands for as the scene's inspector joins it.</summary>
    static Button Btn(string name, Transform parent, UnityEngine.Events.UnityAction click = null)
    {
        var b = UI(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        return b;
    }
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static GameObject Group(string name, Transform parent, bool window, bool shown)
    {
        var g = UI(name, parent, typeof(CanvasGroup));
        if (window) g.tag = "window";
        if (!shown) g.GetComponent<CanvasGroup>().alpha = 0f;
        return g;
    }

    static GameObject Window(string name, Transform parent) => Group(name, parent, true, false);

    static void Prefabs()
    {
        for (int i = 1; i <= 3; i++) Resources.Register("wheels/wheel" + i, Part("wheel" + i, "Untagged"));
        for (int i = 1; i <= 10; i++) Resources.Register("custom/custom_body" + i, Part("custom_body" + i, "custom_body"));
        for (int i = 1; i <= 5; i++)
        {
            Resources.Register("custom/custom_spoiler" + i, Part("custom_spoiler" + i, "custom_spoiler"));
            Resources.Register("custom/custom_tube" + i, Part("custom_tube" + i, "custom_tube"));
        }
        for (int i = 1; i <= 3; i++) Resources.Register("tracks/track" + i, Track(i));

        var bot = Obj("RecCar", null, typeof(Rigidbody), typeof(AudioSource), typeof(RecordCar));
        bot.GetComponent<Rigidbody>().isKinematic = true;
        bot.GetComponent<RecordCar>().Engine = bot.GetComponent<AudioSource>();
        Resources.Register("objects/RecCar", Engine.Asset(bot));

        mapItem = UI("MapItem", null, typeof(Image), typeof(Button));
        Label("title", mapItem.transform); Label("subtitle", mapItem.transform);
        UI("block", mapItem.transform); UI("stars", mapItem.transform); UI("icon", mapItem.transform, typeof(Image));
        starItem = UI("StarItem", null, typeof(Image));
        colorItem = UI("ColorItem", null, typeof(Image), typeof(Button));
        foreach (var n in new[] { "color_panel", "color_gloss", "color_metall" }) UI(n, colorItem.transform, typeof(Image));
        var prices = UI("prices", colorItem.transform);
        Label("value", UI("price_money", prices.transform).transform); Label("value", UI("price_gems", prices.transform).transform);
        customItem = UI("CustomItem", null, typeof(Image), typeof(Button));
        Label("title", customItem.transform);
        Label("value", UI("price_gems", UI("prices", customItem.transform).transform).transform);
        foreach (var p in new[] { mapItem, starItem, colorItem, customItem }) Engine.Asset(p);
    }

    static GameObject Part(string name, string tag)
    {
        var g = Obj(name, null);
        g.tag = tag;
        Obj("mesh", g.transform, typeof(MeshRenderer));
        return Engine.Asset(g);
    }

    static GameObject Track(int id)
    {
        var track = Obj("track" + id, null);
        var race = track.AddComponent<RaceController>();
        race.TargetTime = 120f + 20f * id;
        race.BotsEnabled = true;
        At(Obj("car_start", track.transform), 0, 0, -50);
        Vector3[] points = { new Vector3(0, 0, 0), new Vector3(100, 0, 100), new Vector3(0, 0, 200) };
        race.Triggers = points.Select((p, i) =>
        {
            var cp = At(Obj("checkpoint_" + i, track.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(RaceTrigger)), p.x, p.y, p.z);
            var box = cp.GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(20, 10, 4);
            return cp.GetComponent<RaceTrigger>();
        }).ToArray();
        Zone("zone_boost", track.transform, 60, -150).AddComponent<CarSpeedZoneTool>().ZoneType = SpeedZoneType.Boost;
        Zone("zone_stop", track.transform, -60, -150).AddComponent<CarSpeedZoneTool>().ZoneType = SpeedZoneType.Stop;
        var zone = Zone("zone_achievement", track.transform, 0, -250).AddComponent<ZoneAcheivement>();
        zone.Caption = "Jump zone";
        zone.Acheivement = GPGSIds.achievement_like_a_bird;
        return Engine.Asset(track);
    }

    static GameObject Zone(string name, Transform parent, float x, float z)
    {
        var g = At(Obj(name, parent, typeof(BoxCollider)), x, 0, z);
        g.GetComponent<BoxCollider>().isTrigger = true;
        g.GetComponent<BoxCollider>().size = new Vector3(10, 10, 10);
        return g;
    }

    /// <summary>The persistent root: GameManager's object with the other managers and the whole UI.</summary>
    static void Root()
    {
        var root = Obj("GameManager", null, typeof(GameManager), typeof(GarageController), typeof(TuningController),
            typeof(MapsController), typeof(ShopController), typeof(SettingsController), typeof(AdManager), typeof(EnergyTool),
            typeof(LangController), typeof(LearningController), typeof(MusicController), typeof(SoundsUI), typeof(Win), typeof(NetController));
        var canvas = UI("Canvas", root.transform, typeof(Canvas)).transform;
        var gm = root.GetComponent<GameManager>();
        gm.canvas = canvas.GetComponent<Canvas>();
        gm.CameraDefaultPosition = MenuCameraDefault;

        Window("window_title", canvas);
        var menu = Window("window_menu", canvas).transform;
        var buttons = Group("ui_buttons_main", menu, false, true).transform;
        var play = Btn("ui_button_play", buttons, gm.gpAuth);
        Label("text", play.transform, "PLAY");
        var garage = root.GetComponent<GarageController>();
        var tuning = root.GetComponent<TuningController>();
        garage.PlayButton = Btn("ui_button_race", buttons, gm.OpenRaceModeSelector);
        garage.TunungButton = Btn("ui_button_tuning", buttons, tuning.OpenTuning);
        Btn("ui_button_garage", buttons);
        gm.OnlineButtons = new[] { Btn("ui_button_leaderboard", buttons, gm.OpenLeaderboard), Btn("ui_button_achievements", buttons, gm.OpenAchievements) };
        foreach (var b in gm.OnlineButtons) b.interactable = false;
        Group("ui_open_car_selector", menu, false, true);
        Label("ui_player_username", menu, "PLAYER");
        UI("ui_player_avatar", menu, typeof(Image));
        foreach (var n in new[] { "ui_money_count", "ui_energy_count", "ui_gem_count", "ui_level_count" }) Label(n, menu);
        gm.uiLevelExp = UI("ui_level_exp", menu, typeof(Image)).GetComponent<Image>();
        gm.RequireEnergyStart = Label("ui_require_energy", menu);
        Label("ui_online_counter", Group("ui_online_panel", menu, false, false).transform);
        gm.BatteryLevelLabel = Label("ui_battery", menu);
        gm.uiFps = Label("ui_fps", menu);
        Label("ui_label_settings", menu, "SETTINGS").gameObject.AddComponent<LangTool>().label_tag = "label_settings";
        UI("learn_garage", menu).tag = "learn";
        Window("window_start", canvas);

        foreach (var n in new[] { "window_welcome", "window_energylow", "window_purchase_failed", "window_rate", "window_exit", "window_debug", "window_testad", "window_login" })
            Window(n, canvas);
        Label("ui_count_energyadd", Window("window_energyadd", canvas).transform);
        var levelup = Window("window_levelup", canvas).transform;
        foreach (var n in new[] { "ui_levelup_level", "ui_levelup_money", "ui_levelup_energy", "ui_levelup_gems" }) Label(n, levelup);
        var thanks = Window("window_thanksad", canvas).transform;
        Label("ui_thanksad_title", thanks); Label("ui_thanksad_caption", thanks);
        var loading = Window("window_loading", canvas);
        gm.LoadingAnimator = loading.AddComponent<Animator>();
        gm.LoadingBar = UI("ui_loading_bar", loading.transform, typeof(Image)).GetComponent<Image>();

        var auto = Window("window_autoinfo", canvas).transform;
        foreach (var n in new[] { "ui_auto_name", "ui_auto_price_money", "ui_auto_price_gem" }) Label(n, auto);
        foreach (var n in new[] { "ui_auto_param_speed", "ui_auto_param_engine", "ui_auto_param_control" }) UI(n, auto, typeof(Image));
        garage.BuyCarButton = Btn("ui_auto_buy", auto, garage.BuyCar);
        garage.BuyButton = garage.BuyCarButton.gameObject;
        garage.UseButton = Btn("ui_auto_use", auto, garage.SelectCar).gameObject;
        garage.TryButton = Btn("ui_auto_try", auto).gameObject;
        garage.SaleObject = UI("ui_auto_sale", auto);
        garage.SaleText = Label("ui_auto_sale_text", garage.SaleObject.transform);

        var tun = Window("window_tuning", canvas).transform;
        tuning.ActiveTab = Color.yellow; tuning.NotActiveTab = Color.white; tuning.SelectedItem = Color.cyan;
        tuning.TabsImages = Enumerable.Range(0, 3).Select(i => Btn("ui_tuning_tab" + i, tun).GetComponent<Image>()).ToArray();
        tuning.Container = UI("ui_tuning_container", tun).transform;
        tuning.ColorItem = colorItem;
        tuning.CustomItem = customItem;
        tuning.ButtonLeft = Btn("ui_tuning_left", tun, tuning.OffsetPrev);
        tuning.ButtonRight = Btn("ui_tuning_right", tun, tuning.OffsetNext);
        tuning.ButtonBuyObject = Btn("ui_tuning_buy", tun, tuning.BuyObjects);
        tuning.MoneyCostText = Label("ui_tuning_money_cost", tun);
        tuning.CostMoney = UI("ui_tuning_cost_money", tun); tuning.CostMoneyValue = Label("ui_tuning_cost_money_value", tuning.CostMoney.transform);
        tuning.CostGems = UI("ui_tuning_cost_gems", tun); tuning.CostGemsValue = Label("ui_tuning_cost_gems_value", tuning.CostGems.transform);
        tuning.CostEnergy = UI("ui_tuning_cost_energy", tun); tuning.CostEnergyValue = Label("ui_tuning_cost_energy_value", tuning.CostEnergy.transform);

        Label("ui_mode_title", Window("window_selectmode", canvas).transform);
        var maps = root.GetComponent<MapsController>();
        maps.MapsContainer = UI("ui_maps_container", Window("window_maps", canvas).transform).transform;
        maps.MapItem = mapItem;
        maps.StarItem = starItem;

        var shop = root.GetComponent<ShopController>();
        shop.BackgroundDefault = Color.black; shop.BackgroundContext = new Color(0, 0, 0, 0.5f);
        shop.BackgroundImage = UI("ui_shop_background", Window("window_shop", canvas).transform, typeof(Image)).GetComponent<Image>();

        var settings = root.GetComponent<SettingsController>();
        var set = Window("window_settings", canvas).transform;
        settings.DropdownQuality = UI("ui_settings_quality", set, typeof(Dropdown)).GetComponent<Dropdown>();
        settings.Music = UI("ui_settings_music", set, typeof(Slider)).GetComponent<Slider>();
        settings.Sounds = UI("ui_settings_sounds", set, typeof(Slider)).GetComponent<Slider>();
        settings.Distance = UI("ui_settings_distance", set, typeof(Slider)).GetComponent<Slider>();
        settings.Distance.maxValue = 4; settings.Distance.wholeNumbers = true;
        settings.Audio = new AudioMixer { name = "Mixer" };

        var finish = Window("window_finish", canvas).transform;
        Label("ui_finish_place", finish);
        gm.ui_finish_stars = UI("ui_finish_stars", finish);
        for (int i = 1; i <= 3; i++) Group("ui_finish_star" + i, gm.ui_finish_stars.transform, false, false);
        gm.ui_finish_money_place = UI("ui_finish_money_place", finish); Label("ui_finish_money", gm.ui_finish_money_place.transform);
        gm.ui_finish_gems_place = UI("ui_finish_gems_place", finish); Label("ui_finish_gem", gm.ui_finish_gems_place.transform);
        gm.ui_finish_energy_place = UI("ui_finish_energy_place", finish); Label("ui_finish_energy", gm.ui_finish_energy_place.transform);

        var mini = Group("ui_game_minimenu", Window("window_minimenu", canvas).transform, false, false).transform;
        gm.uiButtonMiniRestart = Btn("ui_minimenu_restart", mini, gm.RestartRace);
        Label("ui_mini_money", mini); Label("ui_mini_energy", mini);

        var hud = UI("ui_race_hud", canvas).transform;
        foreach (var n in new[] { "window_lap", "window_finished", "window_drift", "ui_respawn" }) UI(n, hud, typeof(Animator));
        UI("ui_lap_pos", hud, typeof(Animator), typeof(Text));
        foreach (var n in new[] { "ui_label_lap", "ui_pos_finished", "ui_mini_lap", "ui_mini_pos", "ui_drift_value" }) Label(n, hud);

        gm.HintAnimator = UI("ui_hint", canvas, typeof(Animator)).GetComponent<Animator>();
        gm.HintText = Label("HintText", gm.HintAnimator.transform);
        gm.ServicesConnectedMessage = UI("ui_services_connected", canvas, typeof(Animator)).GetComponent<Animator>();
        root.GetComponent<Win>().logText = Label("ui_log", canvas);

        var music = root.GetComponent<MusicController>();
        music.musicSource = Obj("music_source", root.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        music.musicSource.volume = 0.5f;
        music.music = new[] { Clip("menu_theme1", 120), Clip("menu_theme2", 120) };
        music.music_game = new[] { Clip("race_theme1", 150), Clip("race_theme2", 150) };
        var ui = root.GetComponent<SoundsUI>();
        ui.Source = Obj("ui_sound_source", root.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        ui.ClickClips = new[] { Clip("click1", 0.2f), Clip("click2", 0.2f) };
        ui.CardownClips = new[] { Clip("cardown1", 0.5f) };
        ui.NotifyClip = Clip("notify", 0.5f);
        ui.PurchasedClip = Clip("purchased", 0.7f);
    }

    static GameObject Car()
    {
        var car = Obj("car", null, typeof(Rigidbody), typeof(BoxCollider), typeof(CarController), typeof(CarCustomizator), typeof(CarDamage), typeof(WheelTool));
        car.tag = "Player";
        car.GetComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        car.GetComponent<Rigidbody>().mass = 1000;
        var cc = car.GetComponent<CarController>();
        cc.RandomColorizer = 0;
        cc.MotorCurve = AnimationCurve.Linear(0, 1, 1, 0.3f);
        cc.ControlCurve = AnimationCurve.Linear(0, 1, 1, 0.4f);
        cc.MotorSoundCurve = AnimationCurve.Linear(0, 0.3f, 1, 1.5f);
        string[] names = { "wheel_fl", "wheel_fr", "wheel_bl", "wheel_br" };
        var wheels = names.Select((n, i) => At(Obj(n, car.transform, typeof(WheelCollider)), i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.3f : -1.3f).GetComponent<WheelCollider>()).ToArray();
        var places = names.Select(n => Obj(n + "_place", car.transform).transform).ToArray();
        cc.ControlWheels = wheels.Take(2).ToArray();
        cc.ForceWheels = wheels.Skip(2).ToArray();
        cc.BrakeWheels = wheels;
        cc.AllWheels = wheels;
        AudioSource Sound(string n) => Obj(n, car.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        cc.EngineSound = Sound("engine_sound"); cc.EngineSound.loop = true;
        cc.WheelSound = Sound("wheel_sound");
        cc.DriftingSound = Sound("drift_sound");
        cc.WindSound = Sound("wind_sound");
        cc.DriftParticles = new[] { Obj("drift_smoke_l", car.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>(), Obj("drift_smoke_r", car.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
        cc.SpeedTrails = new[] { Obj("speed_trail", car.transform) };
        cc.SpeedTrails[0].SetActive(false);
        var custom = car.GetComponent<CarCustomizator>();
        custom.WheelsPlaces = places;
        custom.Custom = Obj("custom", car.transform).transform;
        car.GetComponent<CarDamage>().DamageSounds = new[] { Sound("hit_sound1"), Sound("hit_sound2") };
        var wt = car.GetComponent<WheelTool>();
        wt.FrontLeft = wheels[0]; wt.FrontRight = wheels[1]; wt.BackLeft = wheels[2]; wt.BackRight = wheels[3];
        wt.DrawFrontLeft = places[0]; wt.DrawFrontRight = places[1]; wt.DrawBackLeft = places[2]; wt.DrawBackRight = places[3];
        return car;
    }

    /// <summary>Scene 0, the menu: camera, camera anchors, the garage car and its orbit control.</summary>
    static void Menu()
    {
        var cam = At(Obj("Main Camera", null, typeof(Camera)), 0, 3, -10);
        cam.tag = "MainCamera";
        foreach (int id in CameraIds)
        {
            var anchor = At(Obj("camera_position_" + id, null), (id % 5) * 2 - 4, 2 + id % 3, -6 - id % 4);
            anchor.transform.LookAt(Vector3.zero);
        }
        var car = Car();
        var rotate = UI("ui_garage_rotate", null, typeof(RotateUiControl)).GetComponent<RotateUiControl>();
        var orbit = Obj("garage_orbit", null, typeof(CameraDistanced)).GetComponent<CameraDistanced>();
        orbit.transform.position = new Vector3(0, 1.5f, -6);
        orbit.target = car.transform;
        orbit.point = GameObject.Find("camera_position_31").transform;
        orbit.rotate = rotate;
        orbit.MaxDist = 6;
        var turntable = Obj("garage_turntable", null, typeof(RotateTool)).GetComponent<RotateTool>();
        turntable.Speed = new Vector3(0, 10, 0);
        turntable.RelativeTo = Space.World;
    }

    /// <summary>The `joysticks` command: the two on-screen joysticks and their example players, in the loaded scene.</summary>
    public static void Joysticks() => Engine.Build(() =>
    {
        Obj("player2d", null, typeof(Player2DExample)).GetComponent<Player2DExample>().joystick = Stick<FixedJoystick>("joystick_fixed");
        Obj("player3d", null, typeof(Player3DExample)).GetComponent<Player3DExample>().joystick = Stick<FloatingJoystick>("joystick_floating");
    });

    static T Stick<T>(string name) where T : Joystick
    {
        var stick = UI(name, null, typeof(T)).GetComponent<T>();
        stick.joystickMode = JoystickMode.AllAxis;
        stick.background = UI("background", stick.transform).transform as RectTransform;
        stick.background.sizeDelta = new Vector2(200, 200);
        stick.background.position = new Vector3(300, 300, 0);
        stick.handle = UI("handle", stick.background).transform as RectTransform;
        return stick;
    }

    /// <summary>Scene 1, the race: chase camera with the screen effects, the car with its pedals, countdown, sounds, minimap.</summary>
    static void Race()
    {
        var car = Car();
        var cc = car.GetComponent<CarController>();
        var cam = At(Obj("Main Camera", null, typeof(Camera), typeof(CarCamera), typeof(ApplyImageShaderTool)), 0, 3, -60);
        cam.tag = "MainCamera";
        var chase = cam.GetComponent<CarCamera>();
        chase.Car = cc;
        chase.Target = car.transform;
        chase.CameraMotion = AnimationCurve.Linear(0, 0, 1, 0.6f);
        cam.GetComponent<ApplyImageShaderTool>().material = new Material { name = "ImageEffects" };
        Obj("tracks_place", null);

        var canvas = UI("RaceCanvas", null, typeof(Canvas)).transform;
        ButtonTool Pedal(string n, bool analog)
        {
            var b = UI(n, canvas, typeof(Image), typeof(ButtonTool)).GetComponent<ButtonTool>();
            b.IsFloat = analog;
            return b;
        }
        cc.ButtonLeft = Pedal("ui_pedal_left", false);
        cc.ButtonRight = Pedal("ui_pedal_right", false);
        cc.ButtonAccel = Pedal("ui_pedal_accel", true);
        cc.ButtonBrake = Pedal("ui_pedal_brake", true);
        cc.ButtonJump = Pedal("ui_pedal_jump", false);
        cc.ButtonRestart = Pedal("ui_pedal_restart", false);
        cc.LabelSpeed = Label("ui_speed", canvas);
        var countdown = UI("ui_countdown", canvas, typeof(Text), typeof(AudioSource), typeof(CountdownTool)).GetComponent<CountdownTool>();
        countdown.txt = countdown.GetComponent<Text>();
        countdown.GetComponent<AudioSource>().clip = Clip("countdown_beep", 1f);
        countdown.CountdownAnimator = countdown.gameObject.AddComponent<Animator>();
        var minimap = Obj("minimap_camera", null, typeof(Camera), typeof(MiniMapCamera)).GetComponent<MiniMapCamera>();
        minimap.offset = new Vector3(0, 80, 0);
        minimap.MiniMapImage = UI("ui_minimap", canvas, typeof(RawImage)).GetComponent<RawImage>();

        var sounds = Obj("SoundController", null, typeof(SoundController)).GetComponent<SoundController>();
        sounds.Sounds = new[] { Clip("hit_drum1", 0.5f), Clip("hit_drum3", 0.5f), Clip("air_horn", 1.5f) };
        sounds.SoundsSource = Enumerable.Range(0, 3).Select(i => Obj("sound_source" + i, sounds.transform, typeof(AudioSource)).GetComponent<AudioSource>()).ToArray();
    }
}
