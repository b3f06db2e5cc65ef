// Stand-in for the Unity engine's UnityEngine.Screen (size set by the host, 1080 x 1920 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return Engine.screenW; } }
		public static int height { get { return Engine.screenH; } }
	}
}
