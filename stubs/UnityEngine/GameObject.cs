// Stand-in for the Unity engine's UnityEngine.GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool asset;
		internal bool keep, active = true;
		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// The default name is "GameObject" here, while Unity names such an object "New Game
		/// Object".
		/// </summary>
		public GameObject() : this("GameObject") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = Engine.assetMode > 0;
			Engine.Attach(this, new Transform());
			if (!asset) Engine.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only Awake is sent here, and only to behaviours not yet awoken. OnEnable and OnDisable,
		/// which Unity sends on each switch, never arrive.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform)) return Engine.MakeRect(this);
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			if (c is MonoBehaviour) Engine.AwakeOne((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(list, false, false);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(list, true, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool deep, bool inactive)
		{
			if (deep && !inactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			if (deep)
				foreach (Transform t in transform.children.ToArray()) t.gameObject.Collect(list, true, inactive);
		}
	}
}
