// Stand-in for Unity's UI (UnityEngine.UI): the fields of the HUD that the game's scripts set; nothing is drawn.
namespace UnityEngine.UI {
	public class Image : Component { public Sprite sprite; }
	public class Text : Component { public string text; }
	public class Button : Component { public bool interactable=true; }
}
