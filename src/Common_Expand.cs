using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Helpers and extension methods shared by the game's scripts.
/// </summary>
public static class Common_Expand {

	/// <summary>Calls f after t seconds, through a coroutine on mb (it stops if mb goes).</summary>
	public static void delayCall(this MonoBehaviour mb, Action f, float t) {
		mb.StartCoroutine(coDelay(f, t));
	}

	static IEnumerator coDelay(Action f, float t) {
		yield return new WaitForSeconds(t);
		f();
	}

	/// <summary>The object's pointer and drag events (the hub is added once).</summary>
	public static GuiEvents onGui(this GameObject go) {
		GuiEvents ev = go.GetComponent<GuiEvents>();
		if (ev == null)
			ev = go.AddComponent<GuiEvents>();
		return ev;
	}

	/// <summary>Gives every Text under mb the language's font.</summary>
	public static void SetFont(MonoBehaviour mb) {
		foreach (Text t in mb.GetComponentsInChildren<Text>(true))
			t.SetFont();
	}

	public static void SetFont(this Text t) {
		t.font = LanguageManager.GetInstance().GetGameFont();
	}

	public static void setAlpha(this Graphic g, float a) {
		Color c = g.color;
		c.a = a;
		g.color = c;
	}

	static Dictionary<string, float> _locks = new Dictionary<string, float>();

	/// <summary>True if key was locked less than lockTime seconds ago; otherwise locks it now.</summary>
	public static bool isTimeLock(string key, float lockTime = 0.5f) {
		float last, now = Time.time;
		if (_locks.TryGetValue(key, out last) && now - last < lockTime)
			return true;
		_locks[key] = now;
		return false;
	}

	public static T randGet<T>(IList<T> list) {
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

	public static float getDuration(this Spine.AnimationState state, string name) {
		return state.Data.SkeletonData.FindAnimation(name).Duration;
	}

	public static bool contains<T>(IEnumerable<T> list, T val) {
		foreach (T v in list)
			if (EqualityComparer<T>.Default.Equals(v, val))
				return true;
		return false;
	}

	public static void gc() {
		GC.Collect();
	}

	/// <summary>Pointer and drag events of one object, as onGui hands them out.</summary>
	public class GuiEvents : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
		public event Action<GameObject, PointerEventData> click, drag, dragStart, dragEnd;

		public void OnPointerClick(PointerEventData e) { if (click != null) click(gameObject, e); }
		public void OnBeginDrag(PointerEventData e) { if (dragStart != null) dragStart(gameObject, e); }
		public void OnDrag(PointerEventData e) { if (drag != null) drag(gameObject, e); }
		public void OnEndDrag(PointerEventData e) { if (dragEnd != null) dragEnd(gameObject, e); }
	}
}
