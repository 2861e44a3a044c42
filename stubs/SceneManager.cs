// Stand-in for Unity's scene manager (UnityEngine.SceneManagement). The engine's scene files are not here:
// onLoad is the host's part, called with the name of each scene that is loaded so that it builds its objects.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
		public override string ToString() { return name; }
	}

	public static class SceneManager {
		public static Scene activeScene;
		public static Action<string> onLoad { get; set; }

		public static Scene GetActiveScene() { return activeScene; }

		// Ends the current scene's objects and starts the level time again.
		public static void LoadScene(string sceneName) {
			foreach(GameObject gameObject in GameObject.all.ToList()) Object.Destroy(gameObject);
			Time.timeSinceLevelLoad=0;
			activeScene.name=sceneName;
			onLoad?.Invoke(sceneName);
		}

		// There are no build settings here: a scene loaded by its index is named by it.
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex.ToString()); }
	}
}
