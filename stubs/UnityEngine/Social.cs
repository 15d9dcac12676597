// Stand-in for Unity's social API (UnityEngine.Social): the sign-in service is not rebuilt; a local
// user signs in at once and what is reported is kept in memory.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active = new Local();

		public static ISocialPlatform Active
		{
			get { return active; }
			set { active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}
