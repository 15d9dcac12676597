// Stand-in for the Google Play Games plugin: the platform hands every call on to Unity's local social
// stand-in; signing out signs the local user out.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly Local local = new Local();

		public static PlayGamesPlatform Instance
		{
			get {
				if (instance == null) instance = new PlayGamesPlatform();
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut()
		{
			((LocalUser)local.localUser).authenticated = false;
		}

		public ILocalUser localUser { get { return local.localUser; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			local.ReportProgress(achievementID, progress, callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			local.ReportScore(score, board, callback);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			local.LoadAchievements(callback);
		}

		public void ShowAchievementsUI()
		{
			local.ShowAchievementsUI();
		}

		public void ShowLeaderboardUI()
		{
			local.ShowLeaderboardUI();
		}
	}
}
