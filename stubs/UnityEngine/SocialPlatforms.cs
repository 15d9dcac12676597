// Stand-in for Unity's social API (UnityEngine.SocialPlatforms): the local platform keeps the
// reported achievements and scores in memory and prints them instead of showing a store's UI.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; set; }

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}

	public class Achievement : IAchievement
	{
		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return percentCompleted >= 100; } }
	}

	public class Local : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
		readonly Dictionary<string, long> scores = new Dictionary<string, long>();

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Achievement a;
			if (!achievements.TryGetValue(achievementID, out a)) {
				a = new Achievement { id = achievementID };
				achievements.Add(achievementID, a);
			}
			a.percentCompleted = progress;
			if (callback != null) callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
			if (callback != null) callback(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new List<IAchievement>(achievements.Values).ToArray());
		}

		public void ShowAchievementsUI()
		{
			// Unity's Social.ShowAchievementsUI opens the platform's achievements view; this stub
			// only writes the reported achievements to the console.
			Console.WriteLine("[achievements] " + achievements.Count + " reported");
			foreach (Achievement a in achievements.Values)
				Console.WriteLine("[achievements] " + a.id + " " + a.percentCompleted + "%");
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("[leaderboards] " + scores.Count + " reported");
			foreach (KeyValuePair<string, long> s in scores)
				Console.WriteLine("[leaderboards] " + s.Key + " " + s.Value);
		}
	}
}
