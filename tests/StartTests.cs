/*
 * Two xUnit tests drive the game through GameTest helpers and check on-screen text, window
 * visibility, online buttons and the save file. The first starts twice, writing a saved exp value
 * in between so that the second start runs as a returning player. The second makes sign-in refuse,
 * then fires the cancel handler.
 */
using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartLoadsDefaultsWelcomesSavesLevelOneAndSignsIn()
    {
        Start();
        Assert.Equal("10000", Text("ui_money_count"));
        Assert.Equal("20", Text("ui_energy_count"));
        Assert.Equal("4", Text("ui_gem_count"));
        Assert.Equal("1", Text("ui_level_count"));
        Assert.Equal("-1", Text("ui_require_energy"));
        Assert.True(Shown("window_welcome"));
        // The level must already be written to the save file, as a tab-separated line, after the
        // first start.
        Assert.Contains("i\tlevel\t1", File.ReadAllText(SaveFile));
        Assert.Equal(System.Environment.UserName.ToUpper(), Text("ui_player_username"));
        Assert.All(GameManager.main.OnlineButtons, b => Assert.True(b.interactable));

        Saved(("exp", 35));
        Start();
        Assert.False(Shown("window_welcome"));
        // The test expects a saved exp of 35 to show as a half-filled level bar.
        Assert.Equal(0.5f, GameManager.main.uiLevelExp.fillAmount);
    }

    [Fact]
    public void RefusedSignInLeavesOnlineButtonsOffAndCancelShowsPlayer()
    {
        Scenes.Start(SaveFile);
        // The refusal is set before any frames run, so the sign-in during those 100 frames fails.
        PlayGamesPlatform.RefuseSignIn = true;
        Host.Frames(100);
        Assert.False(GameManager.main.isAuth);
        Assert.All(GameManager.main.OnlineButtons, b => Assert.False(b.interactable));
        Assert.Equal("LOG IN", GameObject.Find("ui_button_play").transform.Find("text").GetComponent<Text>().text);

        Do("GameManager.gpAuthCancel");
        Assert.True(Shown("window_menu"));
        Assert.Equal("PLAYER", Text("ui_player_username"));
    }
}
