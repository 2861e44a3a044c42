// Stand-in for Unity's social API and its leaderboard service (UnityEngine.Social, UnityEngine.SocialPlatforms):
// no service is reached; Local keeps each report, its id and value, and answers the callback.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		public static ISocialPlatform Active=new Local();
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
	}

	public class Local : ISocialPlatform {
		public List<string> reports=new List<string>();
		public void ReportScore(long score, string board, Action<bool> callback) { reports.Add(board+" "+score); callback(true); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { reports.Add(achievementID+" "+progress); callback(true); }
		public override string ToString() { return string.Join(", ", reports); }
	}
}
