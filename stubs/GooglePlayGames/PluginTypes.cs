// Stand-in for the Google Play Games plugin: types that the plugin pieces in src/GooglePlayGames
// name; the game never calls into them.
namespace GooglePlayGames.BasicApi
{
	public interface OnStateLoadedListener
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}
