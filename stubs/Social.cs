// Stand-in for Unity's social API and its leaderboard service (UnityEngine.Social, UnityEngine.SocialPlatforms):
// no service is reached; the Local platform keeps each report, its id and value, and answers the callback.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public static class Social {
		public static Local Active=new Local();
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.reports.Add(board+" "+score); callback(true); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.reports.Add(achievementID+" "+progress); callback(true); }
	}
}

namespace UnityEngine.SocialPlatforms {
	public class Local {
		public List<string> reports=new List<string>();
		public override string ToString() { return string.Join(", ", reports); }
	}
}
