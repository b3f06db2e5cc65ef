// Stands in for Unity's enums HideFlags, RenderMode and RuntimePlatform.
namespace UnityEngine {
	// None: what a new object has.
	public enum HideFlags { None, HideInHierarchy, HideAndDontSave }

	// ScreenSpaceOverlay first: what a new Canvas has.
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

	public enum RuntimePlatform { WindowsEditor, Android }
}
