/*
 * Checks smaller game parts one by one: menu camera anchors, the chase camera and minimap, the
 * garage orbit, both joystick kinds, the boost, stop and achievement zones, and small tools such
 * as FPS and battery readouts, hit sounds, wheel drawing, a spinner, bot names, the log and the
 * debug windows. Tests drive the game with Do commands for method calls, touches, keys and object
 * placement, advance it with Host.Frames, then read positions, component fields and UI text. Drag
 * always presses at (300, 300) and drags by the given offset from there, so offsets map directly
 * onto joystick axes.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests : GameTest
{
    /// <summary>
    /// World position of the camera_position_ object with this id, where the menu camera must
    /// settle for a screen.
    /// </summary>
    static Vector3 Anchor(int id) => GameObject.Find("camera_position_" + id).transform.position;

    [Fact]
    public void MenuCameraGlidesToEachScreensAnchor()
    {
        Saved(("level", 1), ("car_selected", "VING 2004"), ("VING 2004_buy", 1));
        Start();
        // Each pair is a command and the anchor id the camera must reach within 150 frames, to
        // within 0.05. The commands run in sequence, each from the screen the previous one left.
        foreach (var (command, id) in new[] { ("GameManager.OpenGarage", 31), ("GameManager.CloseGarage", 6), ("TuningController.OpenTuning", 1),
            ("TuningController.SelectTab 1", 3), ("TuningController.SelectTab 2", 2), ("TuningController.CloseTuning", 6), ("ShopController.OpenShop false", 8),
            ("SettingsController.OpenSettings false", 4), ("GameManager.OpenRaceModeSelector", 11), ("GameManager.ModeNext", 12), ("GameManager.ModePrev", 11), ("GameManager.PlayOffline", 30) })
        {
            Do(command);
            Host.Frames(150);
            Assert.True(Vector3.Distance(Camera.main.transform.position, Anchor(id)) < 0.05f, command);
        }
    }

    [Fact]
    public void ChaseCameraFollowsWithSpeedFieldOfViewMinimapFollowsAndEffectsFade()
    {
        StartRace();
        var car = CarController.main;
        var cam = Camera.main;
        // Field of view is 60 at rest and 72 after 100 frames at MaxVelocity; the speed label
        // shows MaxVelocity times 3.6, rounded.
        Assert.Equal(60f, cam.fieldOfView, 1);
        car.GetComponent<Rigidbody>().velocity = car.transform.forward * car.MaxVelocity;
        Host.Frames(100);
        Assert.Equal(72f, cam.fieldOfView, 1);
        Assert.Equal(Mathf.Round(car.MaxVelocity * 3.6f).ToString(), Text("ui_speed"));
        Assert.InRange(Vector3.Distance(cam.transform.position, car.transform.position), 1f, 20f);

        var minimap = Object.FindObjectOfType<MiniMapCamera>();
        // With movement cleared and a yaw of 30, one frame puts the minimap exactly at car
        // position plus offset and turns the map image to 210 degrees about z.
        car.ClearMovement();
        car.transform.rotation = Quaternion.Euler(0, 30, 0);
        Host.Frames(1);
        Assert.True(Vector3.Distance(car.transform.position + minimap.offset, minimap.transform.position) < 1e-3f);
        Assert.Equal(210f, minimap.MiniMapImage.rectTransform.localRotation.eulerAngles.z, 1);

        var effects = cam.GetComponent<ApplyImageShaderTool>();
        // Both effect values, set above zero, must decay to exactly 0 within 60 frames.
        effects.EffectSpeed = 1f;
        effects.EffectStopper = 0.5f;
        Host.Frames(60);
        Assert.Equal((0f, 0f), (effects.EffectSpeed, effects.EffectStopper));
    }

    [Fact]
    public void GarageOrbitTurnsByDragAndStopsItsPointAtTheCar()
    {
        Start();
        var orbit = Object.FindObjectOfType<CameraDistanced>();
        // Pressing at x 100 and dragging to 228 spins the orbit past a speed of 10. The orbit
        // point must sit 1.8 to 2.2 behind the car on z, and 200 frames after release the speed
        // must be back at 0.
        Do("touch ui_garage_rotate down 100 0");
        Do("touch ui_garage_rotate drag 228 0");
        Host.Frames(1);
        Assert.True(orbit.rotate.RotationSpeed > 10f);
        Assert.True(orbit.transform.eulerAngles.y > 0f);
        Assert.InRange(orbit.point.position.z - CarController.main.transform.position.z, -2.2f, -1.8f);
        Do("touch ui_garage_rotate up");
        Host.Frames(200);
        Assert.Equal(0f, orbit.rotate.RotationSpeed, 2);
    }

    static T Stick<T>(string name) where T : Joystick => GameObject.Find(name).GetComponent<T>();

    static void Drag(string name, float x, float y)
    {
        Do("touch " + name + " down 300 300");
        Do("touch " + name + " drag " + (300 + x) + " " + (300 + y));
    }

    [Fact]
    public void JoysticksTurnDragsIntoAxesThatMoveThePlayers()
    {
        Start(1);
        Do("joysticks");
        var fixedStick = Stick<FixedJoystick>("joystick_fixed");
        Drag("joystick_fixed", 50, 0);
        // A 50 px drag gives Horizontal 0.5, so a full axis is a 100 px drag. Ten frames at 0.5
        // move player2d to 0.80, the same rate as the full axis moving player3d to 1.60 below.
        Assert.Equal((0.5f, 0f), (fixedStick.Horizontal, fixedStick.Vertical));
        Host.Frames(10);
        Assert.Equal("player2d: (0.80, 0.00, 0.00)", Do("where player2d"));

        var floating = Stick<FloatingJoystick>("joystick_floating");
        // The floating stick's background stays hidden until touched. A 150 px upward drag clamps
        // Vertical to 1, and release resets it to 0.
        Assert.False(floating.background.gameObject.activeSelf);
        Drag("joystick_floating", 0, 150);
        Assert.True(floating.background.gameObject.activeSelf);
        Assert.Equal((0f, 1f), (floating.Horizontal, floating.Vertical));
        Host.Frames(10);
        Assert.Equal("player3d: (0.00, 0.00, 1.60)", Do("where player3d"));
        Do("touch joystick_floating up");
        Assert.Equal(0f, floating.Vertical);
    }

    [Fact]
    public void JoystickClampsToLengthOneAndItsModeKeepsOneAxis()
    {
        Start(1);
        Do("joysticks");
        var all = Stick<FixedJoystick>("joystick_fixed");
        // A drag of (300, 400) is 500 px long and is clamped to length 1. A drag of (30, 40) gives
        // (0.3, 0) in Horizontal mode and (0, 0.4) in Vertical mode, because each mode zeroes the
        // other axis.
        Drag("joystick_fixed", 300, 400);
        Assert.Equal(1f, new Vector2(all.Horizontal, all.Vertical).magnitude, 3);
        var horizontal = Stick<FloatingJoystick>("joystick_floating");
        horizontal.joystickMode = JoystickMode.Horizontal;
        Drag("joystick_floating", 30, 40);
        Assert.Equal((0.3f, 0f), (horizontal.Horizontal, horizontal.Vertical));
        all.joystickMode = JoystickMode.Vertical;
        Drag("joystick_fixed", 30, 40);
        Assert.Equal((0f, 0.4f), (all.Horizontal, all.Vertical));
    }

    [Fact]
    public void BoostZoneSpeedsTheCarUp()
    {
        StartRace();
        var car = CarController.main;
        Do("key W down");
        Host.Frames(1);
        // Torque is taken with W held before the car enters the boost zone. One frame in the zone
        // pushes EffectSpeed above 0.9, and the next shows four times that torque.
        float torque = car.ForceWheels[0].motorTorque;
        Do("place car zone_boost");
        Host.Frames(1);
        Assert.True(Object.FindObjectOfType<ApplyImageShaderTool>().EffectSpeed > 0.9f);
        Host.Frames(1);
        Assert.Equal(4 * torque, car.ForceWheels[0].motorTorque, 1);
    }

    [Fact]
    public void StopZoneStopsTheCarAndAnAchievementZoneUnlocksOnce()
    {
        StartRace();
        var car = CarController.main;
        // A car moving at 20 on z is placed in the stop zone; two frames must bring its speed
        // under 0.01 and its brake torque to 8 times Brake.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        Do("place car zone_stop");
        Host.Frames(2);
        Assert.True(car.GetComponent<Rigidbody>().velocity.magnitude < 0.01f);
        Assert.Equal(car.Brake * 8, car.BrakeWheels[0].brakeTorque);

        // Entering the achievement zone, leaving to car_start and entering again must leave
        // exactly one unlock entry.
        Do("place car zone_achievement");
        Host.Frames(1);
        Do("place car car_start");
        Host.Frames(1);
        Do("place car zone_achievement");
        Host.Frames(1);
        Assert.Single(PlayGamesPlatform.Instance.Unlocked, GPGSIds.achievement_like_a_bird);
    }

    [Fact]
    public void SmallPartsHitSoundsWheelsSpinNamesLogFpsBatteryAndDebugWindows()
    {
        Saved(("level", 1));
        Scenes.Start(SaveFile);
        // The battery is set to half and not charging; after 62 frames the labels must read 50 FPS
        // and 50%.
        SystemInfo.batteryLevel = 0.5f;
        SystemInfo.batteryStatus = BatteryStatus.NotCharging;
        Host.Frames(62);
        Assert.Equal("50", Text("ui_fps"));
        Assert.Equal("50%", Text("ui_battery"));

        var car = CarController.main;
        // A box collider placed at the car's position makes it hit something, and exactly one
        // damage sound must play.
        Engine.Build(() => new GameObject("wall", typeof(BoxCollider)).transform.position = car.transform.position);
        Host.Frames(1);
        Assert.Single(car.GetComponent<CarDamage>().DamageSounds, s => s.isPlaying);

        // After wheel 0 moves locally, one frame must bring WheelTool's front-left draw point to
        // the wheel's world position.
        car.AllWheels[0].transform.localPosition = new Vector3(-1, -0.2f, 1.3f);
        Host.Frames(1);
        Assert.Equal(car.AllWheels[0].transform.position, car.GetComponent<WheelTool>().DrawFrontLeft.position);

        var spinner = Object.FindObjectOfType<RotateTool>();
        // Fifty frames from a cleared rotation turn the spinner to 10 degrees, which is 0.2 per
        // frame. Clearing again puts it back at 0 at once, with no frame needed.
        spinner.ClearRotation();
        Host.Frames(50);
        Assert.Equal(10f, spinner.transform.eulerAngles.y, 1);
        spinner.ClearRotation();
        Assert.Equal(0f, spinner.transform.eulerAngles.y, 1);

        // After Clear, ten calls must yield ten distinct names.
        NamesTool.Clear();
        var names = Enumerable.Range(0, 10).Select(i => NamesTool.GetBotName()).ToList();
        Assert.Equal(10, names.Distinct().Count());

        for (int i = 1; i <= 9; i++) Win.main.Log("line " + i);
        Assert.Equal(8, Win.main.logStrings.Count);
        Assert.StartsWith("line 2", Text("ui_log"));

        Do("GameManager.ToogleDebug");
        Assert.True(Shown("window_debug"));
        // DebugWinOffline opens the finish window offering 3000. FinishNext and 5 frames later,
        // money must be 10000.
        Do("GameManager.DebugWinOffline");
        Assert.True(Shown("window_finish"));
        Assert.Equal("3000", Text("ui_finish_money"));
        Do("GameManager.FinishNext");
        Host.Frames(5);
        Assert.Equal(10000, PlayerPrefs.GetInt("money"));

        // A debug ad closed as viewed raises energy to 21; a second one closed as not viewed
        // leaves energy at 21.
        GameManager.main.DebugAd(RewardFor.RewardEnergy1);
        Assert.True(Shown("window_testad"));
        Do("GameManager.DebugAdCloseViewed");
        Assert.Equal(21, GameManager.main.GetEnergy);
        GameManager.main.DebugAd(RewardFor.RewardEnergy1);
        Do("GameManager.DebugAdCloseNotViewed");
        Assert.Equal(21, GameManager.main.GetEnergy);
    }
}
