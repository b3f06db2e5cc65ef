// Stand-in for the Unity engine's UnityEngine.MonoBehaviour (messages found by reflection, as Unity does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			if (gameObject.activeInHierarchy && !gameObject.asset) c.Step();
			return c;
		}
		public static void print(object message) { Debug.Log(message); }

		internal void Send(string name)
		{
			MethodInfo m = Messages.Get(GetType(), name);
			if (m == null) return;
			try
			{
				IEnumerator e = m.Invoke(this, null) as IEnumerator;
				if (e != null) StartCoroutine(e);
			}
			catch (Exception e) { Engine.Fail(e); }
		}
	}

	static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		/// <summary>
		/// Only these seven names are looked up, and only methods without parameters; Unity also
		/// sends OnEnable, OnDisable and messages that take arguments.
		/// </summary>
		static readonly string[] names = { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDestroy", "OnMouseUp" };

		public static MethodInfo Get(Type type, string name)
		{
			Dictionary<string, MethodInfo> map;
			if (!cache.TryGetValue(type, out map))
			{
				cache[type] = map = new Dictionary<string, MethodInfo>();
				foreach (string n in names)
					for (Type t = type; t != typeof(MonoBehaviour) && !map.ContainsKey(n); t = t.BaseType)
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (m.Name == n && m.GetParameters().Length == 0) { map[n] = m; break; }
			}
			MethodInfo mi;
			return map.TryGetValue(name, out mi) ? mi : null;
		}
	}
}
