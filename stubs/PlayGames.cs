// Stand-in for the Play Games sign-in service and the engine's Social API: sign-in answers on a
// later frame (signed in as this machine's user, no avatar; a test can make it refuse),
// achievements are recorded, the screens are printed, a quick game calls its listener back for
// a room of the local player. Also the bare types the vendored Play Games and Gms files name.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        string userName { get; }
        Texture2D image { get; }
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        /// <summary>Test call: the next sign-in is refused.</summary>
        public static bool RefuseSignIn;
        public readonly List<string> Unlocked = new List<string>();
        public readonly Dictionary<string, int> Increments = new Dictionary<string, int>();
        public readonly List<string> ScreensShown = new List<string>();
        readonly RealTimeClient realTime = new RealTimeClient();

        internal static void Reset() { Instance = null; RefuseSignIn = false; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }
        public string userName => authenticated ? Environment.UserName : string.Empty;
        public Texture2D image => null;
        public IRealTimeMultiplayerClient RealTime => realTime;

        public void Authenticate(Action<bool> callback)
        {
            bool refuse = RefuseSignIn;
            Engine.Later(() => { authenticated = !refuse; callback(authenticated); });
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback = null)
        {
            Debug.Log("[play games] achievement unlocked: " + achievementID);
            Unlocked.Add(achievementID);
            callback?.Invoke(authenticated);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            Debug.Log("[play games] achievement " + achievementID + " +" + steps);
            Increments[achievementID] = (Increments.TryGetValue(achievementID, out var n) ? n : 0) + steps;
            callback?.Invoke(authenticated);
        }

        public void ShowAchievementsUI() { ScreensShown.Add("achievements"); Debug.Log("[play games] achievements screen"); }
        public void ShowLeaderboardUI() { ScreensShown.Add("leaderboard"); Debug.Log("[play games] leaderboard screen"); }

        class RealTimeClient : IRealTimeMultiplayerClient
        {
            public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
            {
                Debug.Log("[play games] quick game, variant " + variant);
                Engine.Later(() => { listener.OnRoomSetupProgress(100f); listener.OnRoomConnected(true); });
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }

    public enum ResponseStatus { Success = 1, InternalError = -2, NotAuthorized = -3, Timeout = -5 }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant { }
    public class Invitation { }
    public class TurnBasedMatch { }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class GoogleApiClient { }
    public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}
