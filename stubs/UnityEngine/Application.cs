// Stand-in for the Unity engine's UnityEngine.Application (scene loading through the scenes the host registered).
namespace UnityEngine
{
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void LoadLevel(int index) { Engine.RequestLoad(index, false); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name), false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Engine.SceneIndex(name), true); }

		public static void OpenURL(string url) { Engine.Out.WriteLine("url: " + url); }
	}
}
