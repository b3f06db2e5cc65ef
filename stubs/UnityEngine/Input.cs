// Stand-in for the Unity engine's UnityEngine.Input: the mouse as the host sets it (Engine.SetMouse).
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition { get { return Engine.mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && Engine.mouseDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.downFrame == Engine.frame; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.upFrame == Engine.frame; }
	}
}
