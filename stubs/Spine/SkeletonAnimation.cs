// Stand-in for the spine-unity runtime components: skeleton data from placeholder files, animation driven by the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Spine;
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
	static readonly Dictionary<string, SkeletonDataAsset> cache = new Dictionary<string, SkeletonDataAsset>();
	internal SkeletonData data;

	// Reads src/Resources/Spine/NAME.json: {"animations":{"RC":{"duration":1.0,"events":[{"name":"e","time":0.5}]}}}.
	public static SkeletonDataAsset Get(string name)
	{
		SkeletonDataAsset a;
		if (cache.TryGetValue(name, out a) && a != null) return a;
		a = CreateInstance<SkeletonDataAsset>();
		a.name = name;
		a.data = new SkeletonData();
		TextAsset file = Resources.Load("Spine/" + name) as TextAsset;
		JsonData root = file == null ? null : JsonMapper.ToObject(file.text);
		if (root != null && ((IDictionary)root).Contains("animations"))
			foreach (DictionaryEntry p in (IDictionary)root["animations"])
			{
				JsonData j = (JsonData)p.Value;
				Spine.Animation anim = new Spine.Animation((string)p.Key, Num(j, "duration", 0.5f));
				if (((IDictionary)j).Contains("events"))
					foreach (JsonData ev in (IList)j["events"])
						anim.events.Add(new Spine.Event(Num(ev, "time", 0f), new EventData((string)ev["name"])));
				anim.events.Sort((x, y) => x.Time.CompareTo(y.Time));
				a.data.animations[anim.Name] = anim;
			}
		cache[name] = a;
		return a;
	}

	static float Num(JsonData j, string key, float def)
	{
		if (!((IDictionary)j).Contains(key)) return def;
		j = j[key];
		return j.IsDouble ? (float)(double)j : j.IsLong ? (long)j : (int)j;
	}
}

public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	Skeleton _skeleton;
	SkeletonDataAsset usedAsset;

	public Skeleton skeleton { get { if (Stale) Reset(); return _skeleton; } }

	// Also stale when made before its data asset was set (a builder sets it right after AddComponent).
	protected bool Stale { get { return _skeleton == null || usedAsset == null && skeletonDataAsset != null; } }

	protected SkeletonData Data
	{
		get { return skeletonDataAsset == null ? new SkeletonData() : skeletonDataAsset.data ?? (skeletonDataAsset.data = new SkeletonData()); }
	}

	public virtual void Reset()
	{
		usedAsset = skeletonDataAsset;
		_skeleton = new Skeleton(Data);
		if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") _skeleton.SetSkin(initialSkinName);
	}

	/// <summary>
	/// Empty here. In spine-unity, LateUpdate rebuilds the skeleton's mesh every frame, so this
	/// stub draws nothing.
	/// </summary>
	public virtual void LateUpdate() { }
}

public class SkeletonAnimation : SkeletonRenderer, ISkeletonAnimation
{
	static readonly List<SkeletonAnimation> live = new List<SkeletonAnimation>();
	static bool hooked;

	public bool loop;
	public float timeScale = 1f;
	[SerializeField] string _animationName;
	Spine.AnimationState _state;

	public event UpdateBonesDelegate UpdateLocal, UpdateWorld, UpdateComplete;

	public Spine.AnimationState state { get { if (_state == null || Stale) Reset(); return _state; } }
	public Skeleton Skeleton { get { return skeleton; } }

	// Setting it starts that animation on track 0.
	public string AnimationName
	{
		get { TrackEntry e = state.GetCurrent(0); return e == null ? null : e.Animation.Name; }
		// Unlike spine-unity, which skips a name equal to the current one and clears track 0 on an
		// empty one, this setter always restarts the animation.
		set { _animationName = value; state.SetAnimation(0, value, loop); }
	}

	// New skeleton and state (handlers dropped); the initial animation, if any, starts.
	public override void Reset()
	{
		base.Reset();
		_state = new Spine.AnimationState(new AnimationStateData(skeleton.Data));
		if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
	}

	void Awake()
	{
		if (_state == null || Stale) Reset();
		if (!hooked) { hooked = true; Engine.SkeletonUpdate += UpdateAll; }
		live.Add(this);
	}

	static void UpdateAll(float dt)
	{
		foreach (SkeletonAnimation s in live.ToArray())
		{
			if (s == null) live.Remove(s);
			else if (s.started && s.enabled && s.gameObject.activeInHierarchy)
				try { s.Step(dt); } catch (Exception x) { Engine.Fail(x); }
		}
	}

	void Step(float dt)
	{
		state.Update(dt * timeScale);
		// The three bone callbacks fire back to back, with no pose applied and no world transforms
		// computed between them as spine-unity does.
		if (UpdateLocal != null) UpdateLocal(this);
		if (UpdateWorld != null) UpdateWorld(this);
		if (UpdateComplete != null) UpdateComplete(this);
	}
}

public class SkeletonUtilityBone : MonoBehaviour
{
	public string boneName;
}
