// Stand-in for the Spine skeletal animation runtime (see stubs/README.md): animation data, state and tracks; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class AtlasPage { }

	public class Skeleton { }

	public class Event { }

	public class TrackEntry
	{
		internal TrackEntry next;
		internal float delay, endTime;
		public string Animation { get; internal set; }
		public bool Loop { get; internal set; }
		public float Time { get; internal set; }
	}

	/// <summary>
	/// Unlike Spine's AnimationState, this has no time scale, mixing or Start, Complete, End or
	/// Event callbacks; Update only advances track times and steps to queued entries.
	/// </summary>
	public class AnimationState
	{
		readonly SkeletonDataAsset data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonDataAsset data) { this.data = data; }

		TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
		{
			float duration;
			if (data == null || animationName == null || !data.animations.TryGetValue(animationName, out duration))
				throw new ArgumentException("Animation not found: " + animationName);
			while (tracks.Count <= trackIndex) tracks.Add(null);
			return new TrackEntry { Animation = animationName, Loop = loop, endTime = duration };
		}

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry e = NewEntry(trackIndex, animationName, loop);
			tracks[trackIndex] = e;
			return e;
		}

		// Queued after the last entry of the track; a delay <= 0 counts from that entry's end.
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry e = NewEntry(trackIndex, animationName, loop);
			TrackEntry last = tracks[trackIndex];
			// An empty track starts the entry at once and drops the delay; Spine waits out the
			// delay first.
			if (last == null) { tracks[trackIndex] = e; return e; }
			while (last.next != null) last = last.next;
			last.next = e;
			e.delay = delay <= 0f ? delay + last.endTime : delay;
			return e;
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry cur = tracks[i];
				if (cur == null) continue;
				cur.Time += delta;
				while (cur.next != null && cur.Time >= cur.next.delay)
				{
					cur.next.Time = cur.Time - cur.next.delay;
					cur = tracks[i] = cur.next;
				}
			}
		}
	}
}

public class SkeletonDataAsset : UnityEngine.Object
{
	// Animation name -> duration in seconds (1 by default).
	public readonly Dictionary<string, float> animations = new Dictionary<string, float>();

	public SkeletonDataAsset(params string[] animationNames)
	{
		foreach (string n in animationNames) animations[n] = 1f;
	}
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public Spine.AnimationState state { get; private set; }

	// Rebuilds state from skeletonDataAsset (null without one).
	public void Reset()
	{
		state = skeletonDataAsset == null ? null : new Spine.AnimationState(skeletonDataAsset);
	}

	void Awake() { Reset(); }

	void Update()
	{
		if (state != null) state.Update(Time.deltaTime);
	}
}
