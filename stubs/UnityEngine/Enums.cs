// Stands in for Unity's enums HideFlags, RenderMode and RuntimePlatform (Unity's values).
using System;

namespace UnityEngine {
	[Flags]
	public enum HideFlags { HideInHierarchy = 1, HideAndDontSave = 61 }

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

	public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }
}
