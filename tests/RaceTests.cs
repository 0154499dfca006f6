/*
 * Covers the race flow from menu to finish: mode selection, the energy check and track unlocks,
 * the countdown and driving controls, checkpoints and laps, the pause menu, finish rewards and
 * level-ups, the doubling ad, recorded runs replayed as bots, star thresholds, and which results
 * MapsController keeps. Drive teleports the car to each listed checkpoint with a place command and
 * gives it 15 frames, so the order of the ids is the order the race sees. Star reports whether
 * finish star i is shown. Results are read from PlayerPrefs, UI text and controller fields.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
    static CarController Car => CarController.main;

    static void Drive(params int[] checkpoints)
    {
        foreach (int i in checkpoints)
        {
            Do("place car checkpoint_" + i);
            Host.Frames(15);
        }
    }

    static bool Star(int i) => Host.Shown("ui_finish_star" + i);

    [Fact]
    public void ModeSelectorCyclesLocalisedTitlesAndCloses()
    {
        // The culture is set before Start so the titles come out in Russian. With two modes,
        // ModeNext wraps from the second back to the first and ModePrev wraps the other way.
        System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("ru-RU");
        Start();
        Do("GameManager.OpenRaceModeSelector");
        Assert.True(Shown("window_selectmode"));
        Assert.Equal("ЛУЧШЕЕ ВРЕМЯ", Text("ui_mode_title"));
        Do("GameManager.ModeNext");
        Assert.Equal("ДРИФТ", Text("ui_mode_title"));
        Do("GameManager.ModeNext");
        Assert.Equal("ЛУЧШЕЕ ВРЕМЯ", Text("ui_mode_title"));
        Do("GameManager.ModePrev");
        Assert.Equal("ДРИФТ", Text("ui_mode_title"));
        Do("GameManager.CloseRaceModeSelector");
        Assert.False(Shown("window_selectmode"));
        Assert.True(Shown("ui_buttons_main"));
    }

    [Fact]
    public void PlayNeedsEnergyThenAnUnlockedTrackLoadsWithTheCarAtTheStart()
    {
        // At level 3 with 2 energy, Play opens the low-energy window; at level 1 with the same
        // energy it opens the track list.
        Saved(("level", 3), ("energy", 2));
        Start();
        Do("GameManager.PlayOffline");
        Assert.True(Shown("window_energylow"));
        Do("GameManager.EnergyLowClose");
        Assert.False(Shown("window_energylow"));

        Saved(("level", 1), ("energy", 2));
        Start();
        Do("GameManager.PlayOffline");
        Host.Frames(1);
        Assert.True(Shown("window_maps"));
        var items = GameObject.Find("ui_maps_container").transform;
        // At level 1 only the first of three tracks is open: its block is hidden, the other two
        // are blocked, and its subtitle reads "- - - -".
        Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(i => items.GetChild(i).Find("block").gameObject.activeSelf));
        Assert.Equal("- - - -", items.GetChild(0).Find("subtitle").GetComponent<Text>().text);
        Do("MapsController.CloseMapSelector");
        Assert.True(Shown("window_menu"));

        Do("GameManager.PlayOffline");
        // Clicking the first track fires the loader's show and hide triggers, fills the bar,
        // spawns the track1 clone under tracks_place and puts the car within 9.5 of car_start.
        // Energy falls from 2 to 1.
        Do("click ui_maps_container 0");
        Host.Frames(5);
        Assert.Equal(new[] { "show", "hide" }, GameManager.main.LoadingAnimator.triggers);
        Assert.Equal(1f, GameManager.main.LoadingBar.fillAmount);
        Assert.NotNull(GameObject.Find("tracks_place").transform.Find("track1(Clone)"));
        Assert.True(Vector3.Distance(Car.transform.position, GameObject.Find("car_start").transform.position) < 9.5f);
        Assert.Equal("1", Text("ui_energy_count"));
        Assert.True(GameManager.main.inGame);
    }

    [Fact]
    public void CountdownGivesControlThenKeysPedalsJumpAndRespawnDriveTheCar()
    {
        Saved(("level", 1), ("car_selected", "VING 2004"), ("VING 2004_buy", 1));
        Start();
        Do("GameManager.PlayOffline");
        Host.Frames(1);
        Do("click ui_maps_container 0");
        var countdown = new System.Collections.Generic.List<string>();
        // Samples the countdown label on each of 260 frames and keeps only changes, giving empty,
        // 3, 2, 1, GO; control is granted once the countdown ends.
        for (int i = 0; i < 260; i++)
        {
            Host.Frames(1);
            if (countdown.LastOrDefault() != Text("ui_countdown")) countdown.Add(Text("ui_countdown"));
        }
        Assert.Equal(new[] { "", "3", "2", "1", "GO" }, countdown);
        Assert.True(Car.Control);

        // W, A and Space together give positive motor torque on every driven wheel, a steer angle
        // of minus SteerAngle, brake torque equal to Brake, and a stop-light value of 1.
        Do("key W down"); Do("key A down"); Do("key Space down");
        Host.Frames(1);
        Assert.True(Car.ForceWheels.All(w => w.motorTorque > 0));
        Assert.True(Car.ControlWheels.All(w => w.steerAngle == -Car.SteerAngle));
        Assert.True(Car.BrakeWheels.All(w => w.brakeTorque == Car.Brake));
        Assert.Equal(1f, Object.FindObjectOfType<CarCustomizator>().Custom.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().material.GetFloat("_StopLight"));
        Do("key W up"); Do("key A up"); Do("key Space up");

        // After 30 frames of the brake and right pedals, motor torque is negative and the steer
        // angle is plus SteerAngle.
        Do("touch ui_pedal_brake down");
        Do("touch ui_pedal_right down");
        Host.Frames(30);
        Assert.True(Car.ForceWheels.All(w => w.motorTorque < 0));
        Assert.True(Car.ControlWheels.All(w => w.steerAngle == Car.SteerAngle));
        Do("touch ui_pedal_brake up");
        Do("touch ui_pedal_right up");

        // A jump with no wheel grounded leaves vertical speed at 0; with all wheels grounded it
        // lifts the car above 1.
        foreach (var w in Car.AllWheels) w.isGrounded = false;
        Host.Frames(1);
        Do("key LeftShift down");
        Host.Frames(2);
        Assert.Equal(0f, Car.GetComponent<Rigidbody>().velocity.y);
        Do("key LeftShift up");
        foreach (var w in Car.AllWheels) w.isGrounded = true;
        Host.Frames(1);
        Do("key LeftShift down");
        Host.Frames(2);
        Assert.True(Car.GetComponent<Rigidbody>().velocity.y > 1f);
        Do("key LeftShift up");

        Vector3 start = GameObject.Find("car_start").transform.position;
        // Holding F leaves the car untouched for 100 frames. Within the next 15 frames it is back
        // within 9.5 of the start, with zero velocity.
        Car.ClearMovement();
        Car.transform.position = new Vector3(300, 0, 300);
        Do("key F down");
        Host.Frames(100);
        Assert.Equal(new Vector3(300, 0, 300), Car.transform.position);
        Host.Frames(15);
        Assert.True(Vector3.Distance(Car.transform.position, start) < 9.5f);
        Assert.Equal(Vector3.zero, Car.GetComponent<Rigidbody>().velocity);
        Do("key F up");

        // In slow motion (F2) a key pressed between physics steps still jumps, with no jump pedal.
        Car.ButtonJump = null;
        // F2 is pressed and released once. Each of the five rounds clears movement, taps LeftShift
        // for one frame and needs upward speed above 1 five frames later.
        Do("key F2 down"); Host.Frames(1); Do("key F2 up");
        for (int i = 0; i < 5; i++)
        {
            Car.ClearMovement();
            Do("key LeftShift down"); Host.Frames(1); Do("key LeftShift up");
            Host.Frames(5);
            Assert.True(Car.GetComponent<Rigidbody>().velocity.y > 1f);
        }

        // A race without the respawn panel still respawns.
        Do("GameManager.LeaveRace");
        Host.Frames(3);
        // The respawn panel is deactivated before the next race, yet holding F for 115 frames must
        // still return the car to the start.
        GameObject.Find("ui_respawn").SetActive(false);
        Do("GameManager.PlayOffline");
        Host.Frames(1);
        Do("click ui_maps_container 0");
        Host.Frames(260);
        Car.transform.position = new Vector3(300, 0, 300);
        Do("key F down");
        Host.Frames(115);
        Assert.True(Vector3.Distance(Car.transform.position, GameObject.Find("car_start").transform.position) < 9.5f);
    }

    [Fact]
    public void CheckpointsInOrderCountLapsAndTheFinishSavesTheBestAndUnlocksTheNextTrack()
    {
        StartRace();
        Drive(1);
        // Checkpoint 1 passed before 0 does not start a lap, so the label stays empty until
        // checkpoint 0.
        Assert.Equal(string.Empty, Text("ui_label_lap"));
        Drive(0);
        Assert.Equal("Lap 1/2", Text("ui_label_lap"));
        Drive(1, 2);
        Assert.Equal("2/2", Text("ui_mini_lap"));
        Drive(0);
        Assert.StartsWith("Lap 2/2", Text("ui_label_lap"));
        // When lap 2 starts, the label also shows the best lap so far.
        Assert.Contains("Best: 00:00.", Text("ui_label_lap"));
        Assert.Contains("00:0", Text("ui_lap_pos"));
        // The final 1, 2, 0 completes lap 2 and finishes the race.
        Drive(1, 2, 0);

        Assert.True(Shown("window_finish"));
        // The finish line ends with the target time of 02:20.000. A run this quick earns all three
        // stars, 2100 money and 1 energy, saves 3 stars and completed level 1, unlocks the second
        // track, and unlocks the lap achievement.
        Assert.EndsWith(" / 02:20.000", Text("ui_finish_place"));
        // FormatTime turns 61.05 seconds into minutes, seconds and three-digit milliseconds:
        // 01:01.050.
        Assert.Equal("01:01.050", RaceController.main.FormatTime(61.05f));
        Assert.True(Star(1) && Star(2) && Star(3));
        Assert.Equal(("2100", "1"), (Text("ui_finish_money"), Text("ui_finish_energy")));
        Assert.Equal(3, PlayerPrefs.GetInt("level_1_stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("completed_level"));
        Assert.False(GameObject.Find("ui_maps_container").transform.GetChild(1).Find("block").gameObject.activeSelf);
        Assert.Contains("ACHIEVEMENT_ID_LAP_2", string.Join(",", PlayGamesPlatform.Instance.Unlocked));
    }

    [Fact]
    public void RaceMenuPausesResumesRestartsAndLeaves()
    {
        StartRace();
        var mixer = SettingsController.main.Audio;
        // Opening the mini menu sets timeScale to 0 and music to -60 dB. Closing it restores
        // timeScale 1 and music to 20 times log10(0.8), about -1.94 dB.
        Do("GameManager.RaceMiniMenuToggle");
        Assert.True(Shown("ui_game_minimenu"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(-60f, mixer.values["MusicVolume"], 3);
        Do("GameManager.RaceMiniMenuToggle");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Mathf.Log10(0.8f) * 20f, mixer.values["MusicVolume"], 3);

        Drive(0, 1);
        Do("GameManager.RaceMiniMenuToggle");
        // Restart after checkpoints 0 and 1 shows 18 energy, lap 1, trigger 0 and race time 0. The
        // car is back at the start without control until the 260-frame countdown ends.
        Do("click ui_minimenu_restart");
        Assert.Equal(("18", 1, 0), (Text("ui_energy_count"), RaceController.main.Lap, RaceController.main.Trigger));
        Assert.Equal(0f, RaceController.main.GetRaceTime);
        Assert.False(Car.Control);
        Assert.True(Vector3.Distance(Car.transform.position, GameObject.Find("car_start").transform.position) < 9.5f);
        Host.Frames(260);
        Assert.True(Car.Control);

        // Three frames after LeaveRace the game is out of the race, the menu is shown and
        // tracks_place is gone.
        Do("GameManager.LeaveRace");
        Host.Frames(3);
        Assert.False(GameManager.main.inGame);
        Assert.True(Shown("window_menu"));
        Assert.Null(GameObject.Find("tracks_place"));
    }

    [Fact]
    public void FinishNextCreditsOnceAndLevelsUpWithRewards()
    {
        // Starting with exp 60 and money 1000, a full race and FinishNext lead to level 2 with a
        // bonus of 2000. Money becomes 1000 + 2100 + 2000 = 5100, exp resets to 0, and energy is
        // 20 - 1 + 1 + 4 = 24.
        StartRace(1, ("exp", 60), ("money", 1000));
        Drive(0, 1, 2, 0, 1, 2, 0);
        Do("GameManager.FinishNext");
        Host.Frames(260);
        Assert.False(GameManager.main.inGame);
        Assert.True(Shown("window_levelup"));
        Assert.Equal(("2", "+ 2000"), (Text("ui_levelup_level"), Text("ui_levelup_money")));
        Assert.Equal(1000 + 2100 + 2000, PlayerPrefs.GetInt("money"));
        Assert.Equal((2, 0), (PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("exp")));
        Assert.Equal(20 - 1 + 1 + 4, PlayerPrefs.GetInt("energy"));
        Do("GameManager.LevelUpClose");
        // After the level-up window closes, an energy ad shows the thanks window two frames later.
        Do("ShopController.BuyEnergyFromAd");
        Host.Frames(2);
        Assert.True(Shown("window_thanksad"));
    }

    [Fact]
    public void TheTwoTimesAdDoublesOnceAndLoadsTheMenuOnceButAnEarlyCloseOnlyLeaves()
    {
        StartRace(1, ("money", 1000));
        int loads = 0;
        // Counts scene loads: watching the ad must load exactly one scene and credit 2100 twice,
        // 1000 + 4200 = 5200.
        SceneManager.sceneLoaded += (s, m) => loads++;
        Drive(0, 1, 2, 0, 1, 2, 0);
        Do("GameManager.FinishViewAd");
        Host.Frames(20);
        Assert.Equal(1, loads);
        Assert.Equal(1000 + 2 * 2100, PlayerPrefs.GetInt("money"));
        Assert.True(Shown("window_thanksad"));

        // Deleting the save and clearing records gives the second run a fresh start.
        File.Delete(SaveFile);
        ClearRecords();
        StartRace(1, ("money", 1000));
        Drive(0, 1, 2, 0, 1, 2, 0);
        // The ad is closed early this time, so only the single 2100 is credited, yet the race is
        // still left.
        RewardBasedVideoAd.CloseNextEarly = true;
        Do("GameManager.FinishViewAd");
        Host.Frames(20);
        Assert.Equal(1000 + 2100, PlayerPrefs.GetInt("money"));
        Assert.False(GameManager.main.inGame);
    }

    [Fact]
    public void AFinishedRunIsSavedAndReplayedByBotsThatRankThePlayer()
    {
        StartRace();
        Drive(0, 1, 2, 0, 1, 2, 0);
        string folder = Path.Combine(Application.dataPath, "Resources", "records", "track1");
        // A finished run writes exactly one file under Resources/records/track1.
        Assert.Single(Directory.GetFiles(folder));

        Do("GameManager.FinishNext");
        Host.Frames(5);
        Do("GameManager.PlayOffline");
        Host.Frames(1);
        Do("click ui_maps_container 0");
        Host.Frames(30);
        var bot = Object.FindObjectOfType<RecordCar>();
        Vector3 before = bot.transform.position;
        // In the next race a RecordCar starts at its first path point and the race counts 2
        // players. After 230 frames the player's place reads 1/2 or 2/2, and after 50 more the bot
        // has moved.
        Assert.Equal(bot.path[0].position, before);
        Assert.Equal(2, RaceController.main.Players);
        Host.Frames(230);
        Assert.Matches("^[12]/2$", Text("ui_mini_pos"));
        Host.Frames(50);
        Assert.NotEqual(before, bot.transform.position);
    }

    [Fact]
    public void StarsFollowTheTargetAndAWinnerBelowItsLevelIsToppedUp()
    {
        StartRace(1, ("level", 3), ("energy", 4));
        var race = RaceController.main;
        (float time, int stars)[] cases = { (race.TargetTime + 70, 0), (race.TargetTime + 45, 1), (race.TargetTime + 10, 2), (race.TargetTime - 1, 3) };
        foreach (var (time, stars) in cases)
        {
            race.OnRaceEnd(0, time);
            Assert.Equal(stars, Enumerable.Range(1, 3).Count(Star));
        }
        // After these cases the finish screen offers 2 energy. A zero-star end then pays 900 and
        // hides the energy reward.
        Assert.Equal("2", Text("ui_finish_energy"));
        race.OnRaceEnd(0, race.TargetTime + 70);
        Assert.Equal("900", Text("ui_finish_money"));
        Assert.False(GameManager.main.ui_finish_energy_place.activeSelf);
    }

    [Fact]
    public void LockedTracksDoNotStartAndOnlyABetterResultIsKept()
    {
        // Track 2 is locked, so no track loads and the track list stays open.
        StartRace(2);
        Assert.Null(GameObject.Find("tracks_place"));
        Assert.True(Shown("window_maps"));

        var maps = MapsController.main;
        maps.current_id = 1;
        // For track 1, a 60 s result with 2 stars is saved; a slower 120 s result is kept out,
        // even with 3 stars. A faster 50 s result replaces both time and stars even when its flag
        // is false, and completed_level stays 1.
        maps.MapComplete(true, 2, "01:00.0", 60f);
        maps.MapComplete(true, 3, "02:00.0", 120f);
        Assert.Equal(("01:00.0", 2), (PlayerPrefs.GetString("level_1_sub"), PlayerPrefs.GetInt("level_1_stars")));
        maps.MapComplete(false, 1, "00:50.0", 50f);
        Assert.Equal(("00:50.0", 1), (PlayerPrefs.GetString("level_1_sub"), PlayerPrefs.GetInt("level_1_stars")));
        Assert.Equal(1, PlayerPrefs.GetInt("completed_level"));
        maps.current_id = 2;
        // For track 2, a result with a false flag leaves completed_level at 1, and a true one
        // raises it to 2.
        maps.MapComplete(false, -1, "00:50.0", 50f);
        maps.MapComplete(true, -1, "01:00.0", 60f);
        Assert.Equal(2, PlayerPrefs.GetInt("completed_level"));
    }
}
