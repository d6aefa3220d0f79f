// Stand-in for the iOS Game Center plugin (not the plugin): nobody signs in and no board loads;
// reported scores and achievement progress are kept here, and showAchievements prints them.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE {

	public enum GCBoardTimeSpan { ALL_TIME }
	public enum GCCollectionType { GLOBAL }

	public class GCLeaderBoard { }

	public class ISN_Result {
		public bool IsSucceeded { get; private set; }
		public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }
	}

	public class AchievementTemplate {
		public string id;
		public float progress;
	}

	public static class GameCenterManager {
		public static event Action<ISN_Result> OnAuthFinished;
		public static event Action<ISN_Result> OnScoresListLoaded;

		private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		private static readonly List<AchievementTemplate> _achievements = new List<AchievementTemplate>();

		// Last score reported for each leaderboard id.
		public static IReadOnlyDictionary<string, long> reportedScores { get { return scores; } }
		public static IReadOnlyList<AchievementTemplate> achievements { get { return _achievements; } }

		/// <summary>
		/// Sign-in always reports failure here, while the plugin signs the player in to Game
		/// Center.
		/// </summary>
		public static void init() {
			if (OnAuthFinished != null) OnAuthFinished(new ISN_Result(false));
		}

		public static void loadScore(string leaderboardId, int from, int to, GCBoardTimeSpan timeSpan, GCCollectionType collection) {
			if (OnScoresListLoaded != null) OnScoresListLoaded(new ISN_Result(false));
		}

		public static void reportScore(long score, string leaderboardId) {
			scores[leaderboardId] = score;
		}

		public static void submitAchievement(float percent, string achievementId, bool notifyComplete) {
			AchievementTemplate a = _achievements.Find(x => x.id == achievementId);
			if (a == null) _achievements.Add(a = new AchievementTemplate { id = achievementId });
			a.progress = percent;
		}

		public static void showAchievements() {
			Console.WriteLine("achievements:" + string.Join("", _achievements.ConvertAll(a => " " + a.id + "=" + a.progress)));
		}
	}
}
