// Stand-in for Unity's Animator: it holds its parameters and plays the clips of its controller,
// which the scene gives it; each event reached calls SendMessage on its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The controller's clips; the one with no bool is the entry clip.</summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] List<string> risen = new List<string>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float time;
        [NonSerialized] bool begun;

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value)
            {
                return;
            }
            bools[name] = value;
            Engine.Print($"{gameObject.Label} {name} = {value}");
            if (value)
            {
                risen.Add(name);
            }
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        /// <summary>A clip starts when its bool turns true: a loop plays while the bool stays true
        /// and gives way to the next clip, a clip that plays once finishes first.</summary>
        internal void Play(float deltaTime)
        {
            if (!begun)
            {
                begun = true;
                Begin(clips.FirstOrDefault(c => c.condition == null));
            }
            risen.RemoveAll(name => !GetBool(name));
            if (playing != null && playing.loop && !GetBool(playing.condition))
            {
                playing = null;
            }
            while ((playing == null || playing.loop) && risen.Count > 0)
            {
                string name = risen[0];
                risen.RemoveAt(0);
                Begin(clips.FirstOrDefault(c => c.condition == name));
            }
            if (playing == null)
            {
                return;
            }
            AnimationClip clip = playing;
            float from = time;
            time += deltaTime;
            Fire(clip, from, Math.Min(time, clip.length), time >= clip.length);
            if (time >= clip.length && clip.loop)
            {
                time -= clip.length;
                Fire(clip, 0, time, false);
            }
            else if (time >= clip.length && playing == clip)
            {
                playing = null;
            }
        }

        void Begin(AnimationClip clip)
        {
            if (clip != null)
            {
                playing = clip;
                time = 0;
            }
        }

        void Fire(AnimationClip clip, float from, float to, bool toEnd)
        {
            foreach ((float at, string method) in clip.events)
            {
                if (at >= from && (at < to || (toEnd && at <= to)))
                {
                    gameObject.SendMessage(method);
                }
            }
        }
    }

    /// <summary>A clip of the controller: the bool that starts it (none for the entry clip), its
    /// length, whether it loops, and its events (time, method).</summary>
    public class AnimationClip : Object
    {
        public readonly string condition;
        public readonly float length;
        public readonly bool loop;
        public readonly (float time, string method)[] events;

        public AnimationClip(string condition, float length, bool loop, params (float time, string method)[] events)
        {
            this.condition = condition;
            this.length = length;
            this.loop = loop;
            this.events = events;
        }
    }
}
