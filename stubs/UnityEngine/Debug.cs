// Stand-in for the Unity engine's UnityEngine.Debug: log lines go to Engine.Out.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine("log: " + message); }
		public static void LogError(object message) { Engine.Out.WriteLine("log error: " + message); }
	}
}
