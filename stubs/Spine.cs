// Stand-in for the Spine runtime: skeleton data read from Spine's JSON form (bones, and each animation's
// events and length), and an AnimationState that plays entries on tracks and fires their events. Nothing
// is drawn and no bone moves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Spine;
using UnityEngine;

namespace Spine
{
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	public class Event
	{
		public readonly string Name;
		public readonly float Time;
		public Event(string name, float time) { Name = name; Time = time; }
		public override string ToString() { return Name; }
	}

	public class Animation
	{
		public float Duration;
		public List<Event> Events = new List<Event>();
	}

	public class Bone
	{
		public Bone Parent;
		public float X, Y;
		public float WorldX { get { return X + (Parent == null ? 0 : Parent.WorldX); } }
		public float WorldY { get { return Y + (Parent == null ? 0 : Parent.WorldY); } }
	}

	public class SkeletonData
	{
		public Dictionary<string, Bone> Bones = new Dictionary<string, Bone>();
		public Dictionary<string, Animation> Animations = new Dictionary<string, Animation>();

		public SkeletonData(string json)
		{
			JsonElement root = JsonDocument.Parse(json).RootElement;
			foreach (JsonElement b in root.GetProperty("bones").EnumerateArray())
			{
				JsonElement parent;
				Bones[b.GetProperty("name").GetString()] = new Bone
				{
					Parent = b.TryGetProperty("parent", out parent) ? Bones[parent.GetString()] : null,
					X = Number(b, "x"),
					Y = Number(b, "y")
				};
			}
			foreach (JsonProperty a in root.GetProperty("animations").EnumerateObject())
				Read(a.Value, Animations[a.Name] = new Animation(), false);
		}

		public Animation FindAnimation(string name) { return Animations[name]; }

		static float Number(JsonElement e, string name)
		{
			JsonElement n;
			return e.TryGetProperty(name, out n) ? n.GetSingle() : 0;
		}

		// An animation lasts until its last key; the keys of its "events" timeline are its events.
		static void Read(JsonElement e, Animation animation, bool events)
		{
			if (e.ValueKind == JsonValueKind.Array)
				foreach (JsonElement k in e.EnumerateArray()) Read(k, animation, events);
			if (e.ValueKind != JsonValueKind.Object) return;
			float time = Number(e, "time");
			animation.Duration = Math.Max(animation.Duration, time);
			if (events) animation.Events.Add(new Event(e.GetProperty("name").GetString(), time));
			foreach (JsonProperty p in e.EnumerateObject()) Read(p.Value, animation, p.Name == "events");
		}
	}

	public class AnimationStateData { public SkeletonData SkeletonData; }

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Time;
		internal TrackEntry Next;
	}

	public class AnimationState
	{
		public event EventDelegate Event;
		public AnimationStateData Data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public AnimationState(AnimationStateData data) { Data = data; }

		TrackEntry Entry(string name, bool loop) { return new TrackEntry { Animation = Data.SkeletonData.FindAnimation(name), Loop = loop }; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return tracks[trackIndex] = Entry(animationName, loop);
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry last;
			if (!tracks.TryGetValue(trackIndex, out last)) return SetAnimation(trackIndex, animationName, loop);
			while (last.Next != null) last = last.Next;
			return last.Next = Entry(animationName, loop);
		}

		// Fires the events that the time passes, on each lap of a looping entry. Once an entry has played
		// its length, the queued one starts; with none queued, an entry that does not loop ends.
		public void Update(float delta)
		{
			foreach (int i in new List<int>(tracks.Keys))
			{
				TrackEntry entry = tracks[i];
				float last = entry.Time, now = entry.Time += delta, length = entry.Animation.Duration;
				bool laps = entry.Loop && length > 0;
				float lap = laps ? (float)Math.Floor(last / length) * length : 0;
				do
				{
					foreach (Spine.Event e in entry.Animation.Events)
						if (last < lap + e.Time && lap + e.Time <= now && tracks[i] == entry && Event != null) Event(this, i, e);
					lap += length;
				} while (laps && lap <= now);
				if (tracks[i] != entry || now < length) continue;
				if (entry.Next != null) tracks[i] = entry.Next;
				else if (!entry.Loop) tracks.Remove(i);
			}
		}
	}

	public class Skeleton
	{
		readonly SkeletonData data;
		public Skeleton(SkeletonData data) { this.data = data; }

		public Bone FindBone(string boneName)
		{
			Bone bone;
			return data.Bones.TryGetValue(boneName, out bone) ? bone : null;
		}
	}
}

// Reads the skeleton JSON file that the scene names and plays its state each frame.
public class SkeletonAnimation : MonoBehaviour
{
	public string skeletonJSON;
	public Spine.AnimationState state;
	public Skeleton skeleton;

	void Awake()
	{
		// Like the real component, it needs a renderer on its object.
		if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>();
		var data = new SkeletonData(File.ReadAllText(skeletonJSON));
		state = new Spine.AnimationState(new AnimationStateData { SkeletonData = data });
		skeleton = new Skeleton(data);
	}

	void Update()
	{
		state.Update(Time.deltaTime);
	}
}
