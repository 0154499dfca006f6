using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames;
using UnityEngine;
using System;
using System.Net;

/// <summary>
/// Wraps a Google Play Games real-time multiplayer session. SessionStart asks the platform for a
/// quick game with this object as listener. The room callbacks set the in-room flag from the
/// connection result and clear it on leaving. main points to the latest instance woken.
/// </summary>
public class NetController : MonoBehaviour, RealTimeMultiplayerListener
{
    public static NetController main = null;

    bool is_auth = false;
    bool in_game = false;

    public bool isAuth
    {
        get
        {
            return is_auth;
        }
    }

    public bool inRoom
    {
        get
        {
            return in_game;
        }
    }

    public void Awake()
    {
        main = this;
    }

    public void InitGooglePlay()
    {
    }

    public void SessionStart(uint players_min, uint players_max, GameMode mode)
    {
        var realTime = PlayGamesPlatform.Instance.RealTime;
        // The game mode enum is cast to uint and passed as the quick game's variant.
        realTime.CreateQuickGame(players_min, players_max, (uint)mode, this);
    }

    public void SessionClose()
    {
        in_game = false;
    }

    public void Send(NetMessage mess)
    {

    }

    #region Room
    public void OnRoomSetupProgress(float percent)
    {

    }

    public void OnRoomConnected(bool success)
    {
        in_game = success;
    }

    public void OnLeftRoom()
    {
        // Closes only when a connection had succeeded; leaving a room that never connected changes
        // nothing here.
        if (in_game)
            SessionClose();
    }

    public void OnParticipantLeft(Participant participant)
    {

    }

    public void OnPeersConnected(string[] participantIds)
    {

    }

    public void OnPeersDisconnected(string[] participantIds)
    {

    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
    }
    #endregion

    public void SendStatus(string id, uint gamemode)
    {
        try
        {
            WebClient cli = new WebClient();
            // Puts the id and mode in the query string and starts the request without waiting for
            // or reading the result.
            cli.DownloadStringAsync(new Uri("http://stats.example/stats.php?id=" + id + "&mode=" + gamemode));
        }
        catch(Exception ex)
        {

        }
    }
}
