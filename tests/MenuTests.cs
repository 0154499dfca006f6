/*
 * Starts the menu on seeded saves and checks the shop windows and purchases, the settings, energy
 * refilled over time, the rate prompt, hints, exit, the language choice, tips and music. Several
 * tests call Start a second time on the same save file to check what survives a restart. Ago gives
 * local time text for that many hours back, which is used as a saved energy_timer.
 */
using System;
using System.Globalization;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests : GameTest
{
    static string Ago(double hours) => DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss");

    [Fact]
    public void ShopOpensClosesAnswersUnpaidCreditsAnApprovedPackAndGivesEnergyForAnAd()
    {
        Saved(("level", 1));
        Start();
        Do("ShopController.OpenShop false");
        Assert.True(Shown("window_shop"));
        Assert.False(Shown("window_menu"));
        Assert.Equal(8, GameManager.main.CameraPositionId);
        Do("ShopController.CloseShop");
        Assert.True(Shown("window_menu"));
        // A shop opened from the settings keeps the settings window shown, and closing the shop
        // returns to it.
        Do("SettingsController.OpenSettings true");
        Do("ShopController.OpenShop true");
        Assert.True(Shown("window_shop") && Shown("window_settings"));
        Do("ShopController.CloseShop");
        Assert.True(Shown("window_settings") && !Shown("window_shop"));

        // An unapproved purchase shows the failed window and leaves money at 10000.
        Do("ShopController.MakePurchase pack_small");
        Assert.True(Shown("window_purchase_failed"));
        Do("GameManager.MessageHide");
        Assert.Equal(10000, GameManager.main.GetMoney);
        UnityPurchasing.ApproveNextPurchase();
        Do("ShopController.MakePurchase pack_small");
        // The approved pack_small raises money from 10000 to 35000 and leaves energy at 45 and
        // gems at 9.
        Assert.Equal((35000, 45, 9), (GameManager.main.GetMoney, GameManager.main.GetEnergy, GameManager.main.GetGems));

        // The ad reward needs two frames and adds one energy: 45 becomes 46.
        Do("ShopController.BuyEnergyFromAd");
        Host.Frames(2);
        Assert.Equal(46, PlayerPrefs.GetInt("energy"));
        Assert.True(Shown("window_thanksad"));
    }

    [Fact]
    public void SettingsOpenWithSavedValuesAndCloseSavesAndAppliesThem()
    {
        Saved(("level", 1), ("settings_quality", 1), ("settings_distance", 3), ("settings_music", 0.5f));
        Start();
        Do("SettingsController.OpenSettings false");
        var s = SettingsController.main;
        // Sounds reads 0.9 though no value for it was saved.
        Assert.Equal((1, 3f, 0.5f, 0.9f), (s.DropdownQuality.value, s.Distance.value, s.Music.value, s.Sounds.value));
        Do("on ui_settings_music Slider.set_value 0.3");
        Do("on ui_settings_distance Slider.set_value 0");
        Do("on ui_settings_quality Dropdown.set_value 0");
        Do("SettingsController.CloseSettings");
        Assert.Equal((0, 0, 0.3f), (PlayerPrefs.GetInt("settings_quality"), PlayerPrefs.GetInt("settings_distance"), PlayerPrefs.GetFloat("settings_music")));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // Distance 0 gives a far clip of 160 and fog from 80 to 160.
        Assert.Equal((160f, 80f, 160f), (Camera.main.farClipPlane, RenderSettings.fogStartDistance, RenderSettings.fogEndDistance));
        // The mixer takes decibels: 20 × log10(0.3) is about -10.46.
        Assert.Equal(Mathf.Log10(0.3f) * 20f, s.Audio.values["MusicVolume"], 3);
        Assert.True(Shown("window_menu"));
        Do("SettingsController.OpenTerms");
        Do("SettingsController.OpenPrivacy");
        Assert.Equal(new[] { "https://studio.example/terms", "https://studio.example/policy" }, Application.OpenedURLs);
    }

    [Fact]
    public void EnergyComesBackForEachFullPeriodAndNegativeEnergyIsCorrected()
    {
        // A timer 2.1 hours old credits four full periods of 4 energy on top of 20, which makes
        // 36, and resets the timer to now.
        Saved(("level", 1), ("energy_timer", Ago(2.1)));
        Start(300);
        Assert.Equal(20 + 4 * 4, GameManager.main.GetEnergy);
        Assert.True(Shown("window_energyadd"));
        Assert.Equal("16", Text("ui_count_energyadd"));
        Assert.True((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("energy_timer"))).TotalMinutes < 1);
        // Each closed window lets the next one open.
        Do("GameManager.EnergyAddClose");
        for (int i = 0; i < 2; i++)
        {
            Do("ShopController.BuyEnergyFromAd");
            Host.Frames(2);
            Assert.True(Shown("window_thanksad"));
            Do("GameManager.ThanksAdClose");
        }

        // Saved reopens the same file, so values from the first run stay and only energy is
        // replaced by -3, which the game reads as 0 and reports in a hint.
        Saved(("energy", -3));
        Start();
        Assert.Equal(0, GameManager.main.GetEnergy);
        Assert.Equal("Energy strange,\nmake correction to Zero", Text("HintText"));
    }

    [Fact]
    public void AtMostFiftyPeriodsAreCredited()
    {
        // A timer 100 hours old would give far more periods, but only 50 are paid: 20 + 50 × 4 =
        // 220.
        Saved(("level", 1), ("energy_timer", Ago(100)));
        Start(300);
        Assert.Equal(20 + 50 * 4, GameManager.main.GetEnergy);
    }

    [Fact]
    public void RatePromptAfterHalfAnHourSignedInOnTheMenuMovesOnAndCloses()
    {
        Saved(("level", 1), ("gametime", 31f));
        Start(300);
        Assert.True(Shown("window_rate"));
        // Rating opens the store page once and hides the prompt.
        Do("GameManager.RateOpen");
        Assert.False(Shown("window_rate"));
        Assert.Equal("market://details?id=com.galbevo.carsonline", Application.OpenedURLs.Single());
        Assert.Equal(1800f + 2 * 3600 + 86400, EnergyTool.main.targetRate);
        // The prompt can be shown again and then dismissed with Later.
        Do("EnergyTool.ShowRate");
        Do("GameManager.RateLater");
        Assert.False(Shown("window_rate"));
    }

    [Fact]
    public void NoRatePromptBeforeHalfAnHourOrWhenSignedOut()
    {
        Saved(("level", 1), ("gametime", 29f));
        Start(300);
        Assert.False(Shown("window_rate"));

        // This save keeps level from the first run and only raises gametime.
        Saved(("gametime", 31f));
        Scenes.Start(SaveFile);
        // Set after the scenes load but before any frame runs, so it applies to this run.
        PlayGamesPlatform.RefuseSignIn = true;
        Host.Frames(300);
        Assert.False(Shown("window_rate"));
    }

    [Fact]
    public void HintsShowOneAtATimeAndTheInAirHintOncePerInstall()
    {
        Saved(("level", 1));
        Start();
        // The second hint waits: the first is still shown after 552 frames, and the second takes
        // over by 652.
        GameManager.main.HintShow("first");
        GameManager.main.HintShow("second");
        Host.Frames(2);
        Assert.Equal("first", Text("HintText"));
        Host.Frames(550);
        Assert.Equal("first", Text("HintText"));
        Host.Frames(100);
        Assert.Equal("second", Text("HintText"));

        // Two flights give a single in-air hint and save hint_air as 1. A hint queued after it
        // still shows.
        Do("GameManager.OnCarFly");
        Do("GameManager.OnCarFly");
        Host.Frames(700);
        Assert.StartsWith("Try rotate device", Text("HintText"));
        Assert.Equal(1, PlayerPrefs.GetInt("hint_air"));
        GameManager.main.HintShow("later");
        Host.Frames(700);
        Assert.Equal("later", Text("HintText"));

        // After quitting and starting again, the in-air hint does not return.
        Do("quit");
        Start();
        Do("GameManager.OnCarFly");
        Host.Frames(700);
        Assert.DoesNotContain("Try rotate device", Text("HintText"));
    }

    [Fact]
    public void ExitShowsTheWindowWithAnInterstitialCancelsAndQuits()
    {
        Saved(("level", 1));
        Start();
        // Opening the exit window also shows an interstitial, which is seen in the log history.
        Do("GameManager.GameExitOpen");
        Assert.True(Shown("window_exit"));
        Assert.Contains("[ads] interstitial shown", Debug.History);
        Do("GameManager.GameExitClose");
        Assert.False(Shown("window_exit"));
        Assert.True(Shown("window_menu"));
        Do("GameManager.GameExit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void RussianBelarusianAndUkrainianSystemsGetRussianOthersEnglish()
    {
        // Each culture is started on the same save without seeding, and ru, be and uk all get the
        // Russian label.
        foreach (var (culture, label) in new[] { ("ru-RU", "НАСТРОЙКИ"), ("be-BY", "НАСТРОЙКИ"), ("uk-UA", "НАСТРОЙКИ"), ("de-DE", "SETTINGS"), ("en-US", "SETTINGS") })
        {
            CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(culture);
            Start(2);
            Assert.Equal(label, Text("ui_label_settings"));
        }
    }

    [Fact]
    public void AHiddenTipStaysGone()
    {
        Saved(("level", 1));
        Start();
        // A tip hidden once stays absent after a restart.
        Do("LearningController.LearnHide learn_garage");
        Host.Frames(1);
        Assert.Null(GameObject.Find("learn_garage"));
        Start();
        Assert.Null(GameObject.Find("learn_garage"));
    }

    [Fact]
    public void MenuMusicFadesIntoRaceMusicAndUiAndRaceSoundsPlay()
    {
        Saved(("level", 1), ("car_selected", "VING 2004"), ("VING 2004_buy", 1));
        Start();
        var music = MusicController.main.musicSource;
        Assert.StartsWith("menu_theme", music.clip.name);
        Do("GameManager.OpenGarage");
        Assert.StartsWith("cardown", SoundsUI.main.Source.clip.name);
        Do("GameManager.PlayOffline");
        Assert.StartsWith("click", SoundsUI.main.Source.clip.name);
        Host.Frames(1);
        Do("click ui_maps_container 0");
        Host.Frames(20);
        // After 20 frames the menu theme is still playing but fading below half volume, and 200
        // frames later the race theme has taken over.
        Assert.True(music.volume < 0.5f && music.clip.name.StartsWith("menu_theme"));
        Host.Frames(200);
        Assert.StartsWith("race_theme", music.clip.name);

        // Placing the car on the first checkpoint plays hit_drum3 among the race sound sources.
        Do("place car checkpoint_0");
        Host.Frames(1);
        Assert.Contains(SoundController.main.SoundsSource, s => s.isPlaying && s.clip.name == "hit_drum3");
    }
}
