/*
 * Callback receiving a turn-based match and whether to auto-launch it.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match,
        bool shouldAutoLaunch);
}
