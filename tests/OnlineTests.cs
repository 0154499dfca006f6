/*
 * Exercises the online features through Do commands and Host.Frames: Play Games screens and drift
 * achievements, the online counter fed by a local CountersServer, room join and leave with status
 * reports to that server, and a marionette trailing a simulated rigidbody. Tests that need the
 * server open it on CountersPort inside a using scope, so it is disposed when that scope ends.
 * Results are read from UI text, component fields and the calls recorded by
 * PlayGamesPlatform.Instance.
 */
using System.Linq;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
    [Fact]
    public void PlayGamesScreensOpenAndDriftingUnlocksItsAchievements()
    {
        StartRace();
        Do("GameManager.OpenLeaderboard");
        Do("GameManager.OpenAchievements");
        Assert.Equal(new[] { "leaderboard", "achievements" }, PlayGamesPlatform.Instance.ScreensShown);

        var body = CarController.main.GetComponent<Rigidbody>();
        // A sideways velocity of 10 held for 320 frames must light the drift readout, play every
        // drift particle system and raise the drift sound above zero.
        body.velocity = new Vector3(10, 0, 0);
        Host.Frames(320);
        Assert.NotEqual(string.Empty, Text("ui_drift_value"));
        Assert.True(CarController.main.DriftParticles.All(p => p.isPlaying) && CarController.main.DriftingSound.volume > 0);
        // Stopping the car ends the drift, and two frames later the drift achievement is unlocked
        // and the distance achievement has been incremented past 50.
        body.velocity = Vector3.zero;
        Host.Frames(2);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_RACE_DRIFTING", PlayGamesPlatform.Instance.Unlocked);
        Assert.True(PlayGamesPlatform.Instance.Increments["YOUR_ACHIEVEMENT_ID_RACE_DRIFTING_KM"] > 50);
    }

    [Fact]
    public void SignedInPlayersAreCountedOnlineFromTheCountersServer()
    {
        using var server = new CountersServer(CountersPort);
        Saved(("level", 1));
        Start(1);
        // Answers arrive in real time, and a new count shows at the update after it arrives.
        for (var until = System.DateTime.Now.AddSeconds(10); System.DateTime.Now < until && Text("ui_online_counter") == string.Empty;) { Host.Frames(1); Thread.Sleep(2); }
        // One signed-in player gives a count of 1, and the panel's alpha of 1 means it is visible.
        Assert.Equal("1 <size=20>ONLINE</size>", Text("ui_online_counter"));
        Assert.Equal(1f, GameObject.Find("ui_online_panel").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void SignedOutPlayersAreNotCountedAndAMissingServerLeavesTheCounterHidden()
    {
        using (var server = new CountersServer(CountersPort))
        {
            Saved(("level", 1));
            Scenes.Start(SaveFile);
            // Sign-in is refused, so the server's get.php for game 1 must answer "0" and the
            // counter must stay empty.
            PlayGamesPlatform.RefuseSignIn = true;
            Host.Frames(60);
            // The sleep between frame batches gives any network answer real time to arrive before
            // the next updates read it.
            Thread.Sleep(800);
            Host.Frames(260);
            Assert.Equal(string.Empty, Text("ui_online_counter"));
            Assert.Equal("0", new System.Net.WebClient { Proxy = null }.DownloadString("http://127.0.0.1:" + CountersPort + "/get.php?game=1"));
        }

        // The server was disposed with the block above, so this run has no server: no logged
        // exception, a hidden panel and the menu still shown are required.
        Start(60);
        Thread.Sleep(800);
        Host.Frames(260);
        Assert.DoesNotContain(Debug.History, line => line.StartsWith("Exception"));
        Assert.Equal(0f, GameObject.Find("ui_online_panel").GetComponent<CanvasGroup>().alpha);
        Assert.True(Shown("window_menu"));
    }

    [Fact]
    public void QuickGameJoinsAndLeavesARoomAndStatusReachesTheStatsServer()
    {
        using var server = new CountersServer(CountersPort);
        Start();
        var net = Find<NetController>();
        // SessionStart does not enter the room at once; inRoom turns true only after the next
        // frame.
        Do("NetController.SessionStart 1 3 RaceDefault");
        Assert.False(net.inRoom);
        Host.Frames(1);
        Assert.True(net.inRoom);
        net.OnLeftRoom();
        Assert.False(net.inRoom);

        Do("NetController.SendStatus player1 2");
        // Polls up to 100 times with 20 ms sleeps, about two seconds in all, for the server to
        // record exactly one report.
        for (int i = 0; i < 100 && server.Reports.Count == 0; i++) { Thread.Sleep(20); Host.Frames(1); }
        Assert.Equal("id=player1 mode=2", server.Reports.Single());
    }

    [Fact]
    public void MarionetteFollowsASimulatedBodyWithTheSimulatedDelay()
    {
        Start(1);
        Rigidbody body = null;
        CarMarionette puppet = null;
        Engine.Build(() =>
        {
            body = new GameObject("remote_body", typeof(Rigidbody)).GetComponent<Rigidbody>();
            puppet = new GameObject("marionette", typeof(CarMarionette)).GetComponent<CarMarionette>();
            puppet.Simulated = body;
        });
        body.velocity = new Vector3(5, 0, 0);
        Host.Frames(5);
        // After 5 frames the puppet has not moved, because it lags the body by its simulated
        // delay. After 10 more frames it has passed 0.5 on x and holds the body's velocity of (5,
        // 0, 0).
        Assert.Equal(Vector3.zero, puppet.LastPos);
        Host.Frames(10);
        Assert.True(puppet.LastPos.x > 0.5f);
        Assert.Equal(new Vector3(5, 0, 0), puppet.LastVelocity);
        Host.Frames(100);
        // After 100 more frames the puppet must lie between 3 units behind and 1 unit ahead of the
        // body on x.
        Assert.InRange(puppet.transform.position.x, body.transform.position.x - 3f, body.transform.position.x + 1f);
    }
}
