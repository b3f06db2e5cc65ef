// Stand-in for the spine-csharp runtime (namespace Spine): animation timing and events, no bones or meshes.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		internal readonly List<Event> events = new List<Event>();
		public string Name { get; private set; }
		public float Duration { get; private set; }
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}

	public class EventData
	{
		public string Name { get; private set; }
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; private set; }
		public float Time { get; private set; }
		public Event(float time, EventData data) { Time = time; Data = data; }
		public override string ToString() { return Data.Name; }
	}

	public class SkeletonData
	{
		internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

		// An animation the data does not name lasts 0.5 s and has no events.
		public Animation FindAnimation(string animationName)
		{
			Animation a;
			if (!animations.TryGetValue(animationName, out a)) animations[animationName] = a = new Animation(animationName, 0.5f);
			return a;
		}
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData { get; private set; }
		public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }
	}

	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public string Skin { get; private set; }
		public Skeleton(SkeletonData data) { Data = data; }
		public void SetSkin(string skinName) { Skin = skinName; }
		// No slots are modelled, so there is no pose to reset.
		public void SetSlotsToSetupPose() { }
	}

	public class TrackEntry
	{
		internal TrackEntry next;
		internal bool fresh = true, ended;
		public Animation Animation { get; internal set; }
		public bool Loop;
		public float Time, Delay;
		public event AnimationState.EventDelegate Event;
		public event AnimationState.CompleteDelegate Complete;

		internal void OnEvent(AnimationState s, int t, Spine.Event e) { if (Event != null) Event(s, t, e); }
		internal void OnComplete(AnimationState s, int t, int n) { if (Complete != null) Complete(s, t, n); }
		public override string ToString() { return Animation.Name; }
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event StartEndDelegate End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;

		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		public AnimationStateData Data { get; private set; }
		public float TimeScale = 1f;

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		// The replaced entry (and any entry its End handlers put on the track) ends first; then this one starts.
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry e = NewEntry(animationName, loop), cur;
			while ((cur = GetCurrent(trackIndex)) != null && !cur.ended) FireEnd(trackIndex, cur);
			Put(trackIndex, e);
			return e;
		}

		// Queued after the track's last entry; delay counts from that entry's start (<= 0: after its end).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry e = NewEntry(animationName, loop), last = GetCurrent(trackIndex);
			if (last == null)
			{
				e.Time = -Math.Max(delay, 0f);
				Put(trackIndex, e);
				return e;
			}
			while (last.next != null) last = last.next;
			last.next = e;
			e.Delay = delay <= 0f ? delay + last.Animation.Duration : delay;
			return e;
		}

		public void Update(float delta)
		{
			delta *= TimeScale;
			for (int t = 0; t < tracks.Count; t++)
			{
				TrackEntry e = tracks[t];
				if (e != null && !e.ended) Step(t, e, delta);
			}
		}

		TrackEntry NewEntry(string name, bool loop)
		{
			return new TrackEntry { Animation = Data.SkeletonData.FindAnimation(name), Loop = loop };
		}

		void Put(int t, TrackEntry e)
		{
			while (tracks.Count <= t) tracks.Add(null);
			tracks[t] = e;
		}

		// During End, GetCurrent(t) still returns the ending entry.
		void FireEnd(int t, TrackEntry e)
		{
			e.ended = true;
			if (End != null) End(this, t);
		}

		// Ends e; unless an End handler put something else on the track, its queued entry (or nothing) follows.
		void Advance(int t, TrackEntry e)
		{
			FireEnd(t, e);
			if (GetCurrent(t) != e) return;
			if (e.next != null) Put(t, e.next);
			else tracks[t] = null;
		}

		// Fires, in time order, the events and completions the entry passes in (lo, hi]; stops if a handler replaces it.
		void Step(int t, TrackEntry e, float dt)
		{
			float lo = e.fresh ? -1f : e.Time, hi = e.Time + dt, d = e.Animation.Duration;
			e.fresh = false;
			e.Time = hi;
			for (int k = e.Loop && d > 0f && lo > 0f ? (int)(lo / d) : 0; ; k++)
			{
				float b = k * d;
				if (b > hi) break;
				foreach (Spine.Event ev in e.Animation.events)
				{
					if (b + ev.Time <= lo || b + ev.Time > hi) continue;
					e.OnEvent(this, t, ev);
					if (Event != null) Event(this, t, ev);
					if (GetCurrent(t) != e) return;
				}
				if (b + d > lo && b + d <= hi)
				{
					e.OnComplete(this, t, k + 1);
					if (Complete != null) Complete(this, t, k + 1);
					if (GetCurrent(t) != e) return;
				}
				if (!e.Loop || d <= 0f) break;
			}
			if (e.next != null)
			{
				if (e.Time < e.next.Delay) return;
				e.next.Time = e.Time - e.next.Delay;
				Advance(t, e);
			}
			else if (!e.Loop && e.Time >= d) Advance(t, e);
		}
	}
}
