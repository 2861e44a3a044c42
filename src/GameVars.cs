/// <summary>
/// State kept across scenes: whether the player signed in, and the failures counted towards the next ad.
/// </summary>
public static class GameVars {
	public static bool isLoggedIn=false;
	public static int timesFailed=0;
}
