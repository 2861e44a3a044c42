// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network; it counts what it was asked to show,
// and the rewarded video ends with result, Finished unless a test sets another.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement {
		public static List<string> shown=new List<string>();
		public static ShowResult result=ShowResult.Finished;
		public static void Show() { shown.Add("default"); }
		public static void Show(string placementId, ShowOptions showOptions) { shown.Add(placementId); showOptions.resultCallback(result); }
	}
}
