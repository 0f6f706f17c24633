// Stand-in for DOTween's DG.Tweening.Core.TweenManager and DOTweenComponent: keeps the running tweens
// and steps them once a frame from a hidden MonoBehaviour (created on first use, kept across scenes),
// so tweens advance with the engine stand-in's frames and Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public static class TweenManager
    {
        static readonly List<Tween> activeTweens = new List<Tween>();
        static DOTweenComponent component;

        // A host reset ends the run: every tween is dropped without callbacks.
        static TweenManager()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                foreach (Tween t in activeTweens)
                {
                    t.active = false;
                    t.isPlaying = false;
                }
                activeTweens.Clear();
                component = null;
            };
        }

        internal static IEnumerable<Tween> ActiveTweens => activeTweens;

        internal static void AddActive(Tween t)
        {
            EnsureComponent();
            activeTweens.Add(t);
        }

        internal static void RemoveActive(Tween t)
        {
            activeTweens.Remove(t);
        }

        internal static void EnsureComponent()
        {
            if (component != null) return;
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            component = go.AddComponent<DOTweenComponent>();
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            if (activeTweens.Count == 0) return;
            foreach (Tween t in activeTweens.ToArray())
            {
                if (!t.active) continue;
                t.Step(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        // Ends a tween: optionally completes it first, fires OnKill, and (for a sequence) ends its
        // children too.
        internal static void Kill(Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && !t.isComplete && t.loops >= 0)
            {
                bool keep = t.autoKill;
                t.autoKill = false;
                t.Goto(t.FullDuration, true, Enums.UpdateMode.Update);
                t.autoKill = keep;
                if (!t.active) return;
            }
            t.active = false;
            t.isPlaying = false;
            activeTweens.Remove(t);
            Sequence s = t as Sequence;
            if (s != null)
            {
                foreach (Sequence.Item item in s.items)
                    if (item.tween != null) Kill(item.tween);
            }
            Tween.Fire(t.onKill);
        }

        internal static List<Tween> FindByTarget(object target, object id)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in activeTweens)
            {
                if (!t.active) continue;
                if (target != null && !Equals(t.target, target)) continue;
                if (id != null && !Equals(t.id, id)) continue;
                found.Add(t);
            }
            return found;
        }
    }

    // The hidden object whose Update drives every tween.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
