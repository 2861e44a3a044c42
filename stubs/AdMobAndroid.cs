// Stand-in for the Prime31 AdMob plug-in (Prime31): no ad network; an interstitial is ready once requested,
// and displaying a ready one counts it as shown and uses it up.
namespace Prime31 {
	public static class AdMobAndroid {
		public static bool ready;
		public static int shown;
		public static bool isInterstitialReady() { return ready; }
		public static void requestInterstitial(string interstitialUnitId) { ready=true; }
		public static void displayInterstitial() { if(ready) { ready=false; shown++; } }
	}
}
