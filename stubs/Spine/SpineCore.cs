// Stand-in for the Spine runtime's core types (namespace Spine): SkeletonData read from a skeleton's
// JSON export (animation names and lengths, skin names), Skeleton, Animation, AnimationState with
// TrackEntry, AtlasPage and Event. Nothing is posed or drawn; animations are only named and timed.
// Without any skeleton data (a blank asset), an animation asked for by name exists with length 0,
// so code that waits for it goes on at once.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
    }

    public class SkeletonData
    {
        readonly List<Animation> animations = new List<Animation>();
        readonly List<string> skins = new List<string>();
        // False for the data of an asset that holds no skeleton file.
        readonly bool loaded;

        public SkeletonData(string name, string json)
        {
            Name = name;
            if (string.IsNullOrWhiteSpace(json)) return;
            loaded = true;
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                JsonElement node;
                if (root.TryGetProperty("skins", out node))
                {
                    if (node.ValueKind == JsonValueKind.Object)
                        foreach (JsonProperty skin in node.EnumerateObject()) skins.Add(skin.Name);
                    else if (node.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement skin in node.EnumerateArray())
                            if (skin.TryGetProperty("name", out JsonElement skinName)) skins.Add(skinName.GetString());
                }
                if (root.TryGetProperty("animations", out node) && node.ValueKind == JsonValueKind.Object)
                    foreach (JsonProperty anim in node.EnumerateObject()) animations.Add(new Animation(anim.Name, LastTime(anim.Value)));
            }
        }

        // An animation lasts until its last key: the largest "time" anywhere in its timelines.
        static float LastTime(JsonElement e)
        {
            float max = 0f;
            if (e.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    if (p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number) max = Math.Max(max, p.Value.GetSingle());
                    else max = Math.Max(max, LastTime(p.Value));
                }
            }
            else if (e.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in e.EnumerateArray()) max = Math.Max(max, LastTime(item));
            }
            return max;
        }

        public string Name { get; }

        public List<Animation> Animations => animations;

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            foreach (Animation a in animations)
                if (a.Name == animationName) return a;
            if (loaded) return null;
            Animation empty = new Animation(animationName, 0f);
            animations.Add(empty);
            return empty;
        }

        public bool HasSkin(string skinName)
        {
            return !loaded || skins.Contains(skinName);
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public SkeletonData Data { get; }

        public string SkinName { get; private set; }

        public void SetSkin(string skinName)
        {
            if (skinName != null && !Data.HasSkin(skinName)) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            SkinName = skinName;
        }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = animation, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }
    }

    // A texture page of an atlas (the game's TextureLoader interface names it).
    public class AtlasPage
    {
        public string name;
    }

    // A key event fired by an animation (the game's SpineEventDelegate names it).
    public class Event
    {
        public string Name { get; set; }
    }
}
