// Stand-in for Spine's runtime animation types (Spine runtimes, Esoteric Software): SkeletonData
// with placeholder animations (a name, a duration and timed events, given by the host),
// AnimationState with tracks (SetAnimation, AddAnimation, ClearTracks), TrackEntry, Event and
// EventData. Nothing is drawn: an animation only advances time, raises its events as their times
// are passed, then Complete (each loop, when looping). A name not found in the data plays as an
// empty animation of duration 0.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    /// <summary>Data of a named event.</summary>
    public class EventData
    {
        public string Name { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public EventData(string name) { Name = name; }

        public override string ToString() { return Name; }
    }

    /// <summary>An event raised at a time of an animation.</summary>
    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
            Int = data.Int;
            Float = data.Float;
            String = data.String;
        }

        public override string ToString() { return Data.Name; }
    }

    /// <summary>A placeholder animation: a duration and events sorted by time.</summary>
    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }
        public List<Event> Events { get; } = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public override string ToString() { return Name; }
    }

    /// <summary>The skeleton data: its animations and events.</summary>
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();
        public List<EventData> Events { get; } = new List<EventData>();

        /// <summary>Host-facing: adds an animation of <paramref name="duration"/> seconds raising the named events at the given times.</summary>
        public Animation AddAnimation(string name, float duration, params (float time, string eventName)[] events)
        {
            var animation = new Animation(name, duration);
            foreach (var (time, eventName) in events)
            {
                var data = FindEvent(eventName);
                if (data == null)
                {
                    data = new EventData(eventName);
                    Events.Add(data);
                }
                animation.Events.Add(new Event(time, data));
            }
            animation.Events.Sort((a, b) => a.Time.CompareTo(b.Time));
            Animations.RemoveAll(a => a.Name == name);
            Animations.Add(animation);
            return animation;
        }

        public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
        public EventData FindEvent(string eventDataName) { return Events.Find(e => e.Name == eventDataName); }
    }

    /// <summary>One animation playing (or queued) on a track.</summary>
    public class TrackEntry
    {
        internal int NextEvent;
        internal float LoopTime;
        internal bool CompleteRaised;

        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public TrackEntry Next { get; internal set; }

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        internal void OnStart() { Start?.Invoke(this); }
        internal void OnEnd() { End?.Invoke(this); }
        internal void OnComplete() { Complete?.Invoke(this); }
        internal void OnEvent(Spine.Event e) { Event?.Invoke(this, e); }

        public override string ToString() { return Animation == null ? "<none>" : Animation.Name; }
    }

    /// <summary>Plays animations on tracks and raises their events.</summary>
    public class AnimationState
    {
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();
        private readonly Func<SkeletonData> _data;

        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        /// <param name="data">Gives the skeleton data in which animations are looked up by name.</param>
        public AnimationState(Func<SkeletonData> data)
        {
            _data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        /// <summary>Plays <paramref name="animationName"/> now on the track, replacing what was there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = NewEntry(trackIndex, animationName, loop);
            ClearTrack(trackIndex);
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            _tracks[trackIndex] = entry;
            RaiseStart(entry);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            var current = GetCurrent(trackIndex);
            if (current != null)
            {
                _tracks[trackIndex] = null;
                current.OnEnd();
                End?.Invoke(current);
            }
        }

        /// <summary>Advances every track by <paramref name="delta"/> seconds, raising events and Complete as their times pass.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                var entry = _tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float step = delta * TimeScale * entry.TimeScale;
                entry.TrackTime += step;
                if (entry.TrackTime >= 0f)
                {
                    Advance(entry, Math.Min(step, entry.TrackTime));
                }
                if (_tracks[i] == entry && entry.Next != null && entry.TrackTime >= entry.Next.Delay)
                {
                    var next = entry.Next;
                    _tracks[i] = next;
                    entry.OnEnd();
                    End?.Invoke(entry);
                    RaiseStart(next);
                }
            }
        }

        private void Advance(TrackEntry entry, float step)
        {
            var animation = entry.Animation;
            entry.LoopTime += step;
            while (true)
            {
                bool ended = entry.LoopTime >= animation.Duration;
                while (entry.NextEvent < animation.Events.Count && (ended || animation.Events[entry.NextEvent].Time <= entry.LoopTime))
                {
                    var e = animation.Events[entry.NextEvent++];
                    entry.OnEvent(e);
                    Event?.Invoke(entry, e);
                }
                if (!ended || (entry.CompleteRaised && !entry.Loop))
                {
                    return;
                }
                entry.CompleteRaised = true;
                entry.OnComplete();
                Complete?.Invoke(entry);
                if (!entry.Loop || animation.Duration <= 0f)
                {
                    return;
                }
                entry.LoopTime -= animation.Duration;
                entry.NextEvent = 0;
            }
        }

        private void RaiseStart(TrackEntry entry)
        {
            entry.OnStart();
            Start?.Invoke(entry);
        }

        private TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            var data = _data == null ? null : _data();
            var animation = data == null ? null : data.FindAnimation(animationName);
            return new TrackEntry { Animation = animation ?? new Animation(animationName, 0f), TrackIndex = trackIndex, Loop = loop };
        }
    }
}
