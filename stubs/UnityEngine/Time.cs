// Stand-in for the Unity engine's UnityEngine.Time: game time advances by Engine.FrameTime each frame.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return (float)Engine.now; } }
		public static int frameCount { get { return Engine.frame; } }
	}
}
