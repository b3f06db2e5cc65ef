// Stand-in for the Unity engine's player loop, with the host's side of it: scenes, assets, screen, mouse and clicks.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 30;
		public static TextWriter Out = Console.Out;
		public static string SceneName { get; private set; }
		public static event Action<string> SceneLoaded;
		public static event Action<float> TweenUpdate, SkeletonUpdate;

		internal static int assetMode, frame, screenW = 1080, screenH = 1920, downFrame = -1, upFrame = -1;
		internal static double now;
		internal static bool building, ticking, mouseDown;
		internal static Vector3 mouse;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static int loadIndex = -1, loadFrame;
		static AsyncOperation loadOp;

		public static void Tick()
		{
			frame++;
			now += FrameTime;
			ticking = true;
			try
			{
				MonoBehaviour[] list = behaviours.ToArray();
				foreach (MonoBehaviour b in list) AwakeOne(b);
				foreach (MonoBehaviour b in list)
					if (b.awoken && !b.started && b.enabled && Live(b)) { b.started = true; b.Send("Start"); }
				Each("FixedUpdate");
				Each("Update");
				// A coroutine on an inactive object only pauses here and goes on when the object
				// is reactivated, while Unity stops such coroutines for good.
				foreach (Coroutine c in coroutines.ToArray())
					if (!c.done && !c.owner.destroyed && !c.owner.gameObject.asset && c.owner.gameObject.activeInHierarchy && c.Ready) c.Step();
				coroutines.RemoveAll(c => c.done || c.owner.destroyed);
				Raise(TweenUpdate);
				Raise(SkeletonUpdate);
				Each("LateUpdate");
				for (int pass = 0; pass < 10 && doomed.Exists(d => d.Value <= now + 1e-6); pass++)
				{
					List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= now + 1e-6);
					doomed.RemoveAll(d => d.Value <= now + 1e-6);
					foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
				}
				Sweep();
				if (loadIndex >= 0 && frame >= loadFrame)
				{
					int index = loadIndex;
					loadIndex = -1;
					if (loadOp != null) loadOp.isDone = true;
					LoadScene(index);
				}
			}
			finally { ticking = false; }
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Tick();
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }
		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.enabled && Live(b)) b.Send(message);
		}
		static void Raise(Action<float> e)
		{
			if (e == null) return;
			foreach (Action<float> a in e.GetInvocationList())
				try { a(FrameTime); } catch (Exception x) { Fail(x); }
		}

		internal static void Fail(Exception e)
		{
			while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Out.WriteLine("error: " + e);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.gameObject = go;
			go.components.Add(c);
			if (c is Transform) go.transform = (Transform)c;
			if (!go.asset && c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
		}

		internal static Transform MakeRect(GameObject go)
		{
			Transform old = go.transform;
			if (old is RectTransform) return old;
			RectTransform r = new RectTransform();
			r.gameObject = go;
			r.localPosition = old.localPosition;
			r.localRotation = old.localRotation;
			r.localScale = old.localScale;
			r._parent = old._parent;
			r.children = old.children;
			foreach (Transform c in r.children) c._parent = r;
			if (r._parent != null) r._parent.children[r._parent.children.IndexOf(old)] = r;
			go.components[go.components.IndexOf(old)] = r;
			go.transform = r;
			old.destroyed = true;
			return r;
		}

		internal static void AwakeOne(MonoBehaviour b)
		{
			if (b.awoken || building || !Live(b) || b.gameObject.asset) return;
			b.awoken = true;
			b.Send("Awake");
		}
		internal static void AwakeTree(GameObject go)
		{
			if (building || go.asset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) AwakeOne((MonoBehaviour)c);
			foreach (Transform t in go.transform.children.ToArray()) AwakeTree(t.gameObject);
		}

		internal static void DestroyLater(Object obj, float delay) { doomed.Add(new KeyValuePair<Object, double>(obj, now + delay)); }
		static void DestroyNow(Object obj)
		{
			// Destroying a Transform does nothing in this stub, while Unity refuses it with an
			// error.
			if (obj.destroyed || obj is Transform) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				Transform p = go.transform._parent;
				if (p != null) p.children.Remove(go.transform);
				DestroyTree(go);
				return;
			}
			Component c = obj as Component;
			if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) ((MonoBehaviour)c).Send("OnDestroy");
			obj.destroyed = true;
			if (c != null) c.gameObject.components.Remove(c);
		}
		static void DestroyTree(GameObject go)
		{
			// Only OnDestroy is sent here, while Unity first sends OnDisable to enabled behaviours
			// on active objects.
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed) ((MonoBehaviour)c).Send("OnDestroy");
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.gameObject);
		}
		static void Sweep()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}
		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes) if (s.Value.Key == name) return s.Key;
			throw new ArgumentException("Scene '" + name + "' is not registered");
		}
		internal static AsyncOperation RequestLoad(int index, bool async)
		{
			if (!scenes.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered");
			if (!ticking && !async) { LoadScene(index); return null; }
			loadIndex = index;
			loadFrame = frame + (async ? 1 : 0);
			return loadOp = async ? new AsyncOperation() : null;
		}
		static void LoadScene(int index)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform._parent == null && !go.keep) DestroyTree(go);
			Sweep();
			KeyValuePair<string, Action> scene = scenes[index];
			SceneName = scene.Key;
			building = true;
			try { scene.Value(); }
			catch (Exception e) { Fail(e); }
			finally { building = false; }
			foreach (MonoBehaviour b in behaviours.ToArray()) AwakeOne(b);
			if (SceneLoaded != null)
				try { SceneLoaded(SceneName); } catch (Exception e) { Fail(e); }
		}

		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			GameObject go;
			assetMode++;
			try { go = build(); }
			finally { assetMode--; }
			if (path != null) assets[path] = go;
			return go;
		}
		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

		public static IEnumerable<GameObject> Roots
		{
			get { return objects.FindAll(o => !o.destroyed && o.transform._parent == null); }
		}

		public static void SetScreen(int w, int h) { screenW = w; screenH = h; }
		public static void SetMouse(Vector3 screenPos, bool down)
		{
			mouse = screenPos;
			if (down != mouseDown)
			{
				if (down) downFrame = frame + 1; else upFrame = frame + 1;
				mouseDown = down;
			}
		}

		/// <summary>
		/// The events go straight to this object's own enabled components, with no raycast and no
		/// passing up to parents as Unity's event system does. OnMouseUp goes to every behaviour
		/// here, while Unity needs a collider that the mouse pressed first.
		/// </summary>
		public static void Click(GameObject go)
		{
			PointerEventData e = Pointer(go);
			Handlers<IPointerDownHandler>(go, h => h.OnPointerDown(e));
			Handlers<IPointerUpHandler>(go, h => h.OnPointerUp(e));
			Handlers<IPointerClickHandler>(go, h => h.OnPointerClick(e));
			Handlers<MonoBehaviour>(go, b => b.Send("OnMouseUp"));
		}
		/// <summary>
		/// The whole drag arrives in one call as exactly four OnDrag steps, each a quarter of
		/// delta, while Unity sends one for each frame of pointer movement.
		/// </summary>
		public static void Drag(GameObject go, Vector2 delta)
		{
			PointerEventData e = Pointer(go);
			Vector2 start = e.position;
			Handlers<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
			for (int i = 1; i <= 4; i++)
			{
				e.position = start + delta * (i / 4f);
				Handlers<IDragHandler>(go, h => h.OnDrag(e));
			}
			e.position = start + delta;
			Handlers<IEndDragHandler>(go, h => h.OnEndDrag(e));
		}
		static PointerEventData Pointer(GameObject go)
		{
			Camera cam = Camera.main;
			Vector3 s = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
			PointerEventData e = new PointerEventData();
			e.position = e.pressPosition = new Vector2(s.x, s.y);
			return e;
		}
		static void Handlers<T>(GameObject go, Action<T> call)
		{
			foreach (Component c in go.components.ToArray())
				if (c is T && !c.destroyed && go.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled))
					try { call((T)(object)c); } catch (Exception x) { Fail(x); }
		}

		/// <summary>Drops every object, scene, asset and saved value; the clock runs on, as game statics keep times from it.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			doomed.Clear();
			scenes.Clear();
			assets.Clear();
			Resources.placeholders.Clear();
			PlayerPrefs.DeleteAll();
			assetMode = 0;
			loadIndex = downFrame = upFrame = -1;
			loadOp = null;
			building = mouseDown = false;
			mouse = Vector3.zero;
			SceneName = null;
		}
	}
}
