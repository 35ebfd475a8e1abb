// A small replacement for DOTween, written from the game's calls: the static entry point and the ticker.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();   // root tweens, in creation order
        static DOTweenTicker s_ticker;

        static DOTween()
        {
            Engine.onReset += Clear;
        }

        static void Clear()
        {
            s_tweens.Clear();
            s_ticker = null;
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills the root tweens whose id or target is targetOrId. With complete, each first jumps to
        // its end and calls OnComplete, unless it loops forever.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in Matching(targetOrId))
            {
                if (complete && t.loops >= 0 && t.Goto(t.FullDuration)) Complete(t);
                else t.Kill();
                n++;
            }
            return n;
        }

        // A root tween that reached its end: killed, then its OnComplete runs.
        static void Complete(Tween t)
        {
            t.completed = true;
            t.Kill();
            Tween.Call(t.onComplete);
        }

        public static int Pause(object targetOrId)
        {
            int n = 0;
            foreach (Tween t in Matching(targetOrId)) { t.paused = true; n++; }
            return n;
        }

        static List<Tween> Matching(object targetOrId)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween t in s_tweens)
            {
                if (t.killed) continue;
                if ((t.id != null && t.id.Equals(targetOrId)) || ReferenceEquals(t.target, targetOrId))
                    found.Add(t);
            }
            return found;
        }

        internal static void Add(Tween t)
        {
            if (s_ticker == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_ticker = go.AddComponent<DOTweenTicker>();
            }
            s_tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            s_tweens.Remove(t);
        }

        // Advances every playing root tween by the scaled frame time.
        internal static void Update(float dt)
        {
            // Tweens made during this update (in a callback) are not in the copy: they start on the next one.
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.killed || t.paused) continue;
                try
                {
                    t.elapsed += dt;
                    if (t.Goto(t.elapsed))
                        Complete(t);
                }
                catch (Exception e)
                {
                    t.Kill();
                    Debug.LogError("Tween error: " + e);
                }
            }
        }
    }

    class DOTweenTicker : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
