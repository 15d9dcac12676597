/*
 * Callback shape for a turn-based match, with an auto-launch flag.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
