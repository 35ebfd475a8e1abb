// A small replacement for DOTween, written from the game's calls: tweens, tweeners and sequences.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal UnityEngine.Object target;
        internal float delay;
        internal int loops = 1;              // -1 = forever
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal bool started, paused, killed, completed;
        internal int curLoop;
        internal float elapsed;              // root tweens only: time played so far, delay included

        internal Tween() { DOTween.Add(this); }

        internal Tween Root { get { return parent == null ? this : parent.Root; } }
        internal bool Dead { get { return Root.killed; } }

        internal abstract float Duration { get; }   // one loop
        internal float FullDuration { get { return delay + (loops < 0 ? float.MaxValue / 4f : Duration * loops); } }

        internal abstract void Startup();             // capture start values / lay out
        internal abstract void Render(float pos);      // show the state at pos (0..Duration) within the current loop
        internal abstract void Rewind();               // back to the captured start values, loops reset
        internal virtual void NewLoop() { }

        // Moves to `time` (from this tween's own zero, delay included). True once all loops are done.
        // Frame times are summed in floats, so a boundary counts as reached within this much.
        internal const float Eps = 1e-5f;

        internal bool Goto(float time)
        {
            if (time + Eps < delay) return false;
            if (!started)
            {
                started = true;
                Startup();
                if (Dead) return false;
            }
            float d = Duration;
            if (d <= 0f)
            {
                Render(0f);
                return !Dead;
            }
            float t = time - delay;
            int loop = (int)((t + Eps) / d);
            float pos = Math.Max(0f, t - loop * d);
            bool done = loops >= 0 && loop >= loops;
            if (done) { loop = loops - 1; pos = d; }
            while (curLoop < loop)
            {
                Render(d);
                if (Dead) return false;
                curLoop++;
                NewLoop();
            }
            Render(pos);
            return done && !Dead;
        }

        internal void Kill()
        {
            if (killed) return;
            killed = true;
            DOTween.Remove(this);
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { UnityEngine.Debug.LogError("Tween callback error: " + e); }
        }
    }

    public class Tweener : Tween
    {
        readonly float m_duration;
        readonly Action m_startup;
        readonly Action<float> m_apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            m_duration = duration;
            m_startup = startup;
            m_apply = apply;
        }

        internal override float Duration { get { return m_duration; } }

        bool TargetGone()
        {
            if (target != null) return false;
            Root.Kill();    // safe mode: a destroyed target ends the tween silently
            return true;
        }

        internal override void Startup()
        {
            if (!TargetGone()) m_startup();
        }

        internal override void Render(float pos)
        {
            if (TargetGone()) return;
            if (m_duration <= 0f) { m_apply(1f); return; }
            // Every loop type other than Yoyo replays from the same captured start values here.
            // DOTween's Incremental loops carry on from where the last loop ended.
            if (loopType == LoopType.Yoyo && (curLoop & 1) == 1) pos = m_duration - pos;
            m_apply(EaseCurve.Evaluate(ease, pos / m_duration));
        }

        internal override void Rewind()
        {
            curLoop = 0;
            if (started && !TargetGone()) m_apply(0f);
        }
    }

    public class Sequence : Tween
    {
        enum Op { Append, Join, Interval, PrependInterval, Callback }

        struct Step { public Op op; public Tween tween; public float time; public TweenCallback cb; }

        class Item { public float pos; public Tween tween; public TweenCallback cb; public bool done; }

        readonly List<Step> m_steps = new List<Step>();
        List<Item> m_items;
        float m_duration;

        internal Sequence() { }

        public Sequence Append(Tween t) { return Add(Op.Append, t, 0f, null); }
        public Sequence Join(Tween t) { return Add(Op.Join, t, 0f, null); }
        public Sequence AppendInterval(float interval) { return Add(Op.Interval, null, interval, null); }
        public Sequence PrependInterval(float interval) { return Add(Op.PrependInterval, null, interval, null); }
        public Sequence AppendCallback(TweenCallback callback) { return Add(Op.Callback, null, 0f, callback); }

        Sequence Add(Op op, Tween t, float time, TweenCallback cb)
        {
            if (t != null)
            {
                DOTween.Remove(t);   // a nested tween is played by its sequence, not on its own
                t.parent = this;
            }
            m_steps.Add(new Step { op = op, tween = t, time = time, cb = cb });
            return this;
        }

        // The timeline is laid out when first needed, so settings chained after Append still count.
        void Layout()
        {
            if (m_items != null) return;
            m_items = new List<Item>();
            float end = 0f, last = 0f;
            foreach (Step s in m_steps)
            {
                switch (s.op)
                {
                    case Op.Append:
                    case Op.Join:
                        float pos = s.op == Op.Append ? end : last;
                        m_items.Add(new Item { pos = pos, tween = s.tween });
                        last = pos;
                        end = Math.Max(end, pos + s.tween.FullDuration);
                        break;
                    case Op.Interval:
                        end += s.time;
                        break;
                    case Op.PrependInterval:
                        foreach (Item it in m_items) it.pos += s.time;
                        end += s.time;
                        last += s.time;
                        break;
                    case Op.Callback:
                        m_items.Add(new Item { pos = end, cb = s.cb });
                        break;
                }
            }
            // Stable sort by start time: what starts first runs first within a step.
            List<Item> sorted = new List<Item>();
            foreach (Item it in m_items)
            {
                int i = sorted.Count;
                while (i > 0 && sorted[i - 1].pos > it.pos) i--;
                sorted.Insert(i, it);
            }
            m_items = sorted;
            m_duration = end;
        }

        internal override float Duration { get { Layout(); return m_duration; } }

        internal override void Startup() { Layout(); }

        /// <summary>
        /// The sequence's own ease is never applied, so children get the raw timeline position.
        /// DOTween eases the whole sequence animation when SetEase is used on it.
        /// </summary>
        internal override void Render(float pos)
        {
            foreach (Item it in m_items)
            {
                if (Dead) return;
                if (it.done || pos + Eps < it.pos) continue;
                if (it.cb != null)
                {
                    it.done = true;
                    Call(it.cb);
                }
                else if (it.tween.Goto(pos - it.pos))
                {
                    it.done = true;
                    it.tween.completed = true;
                    Call(it.tween.onComplete);
                }
            }
        }

        /// <summary>
        /// Sequences restart on every new loop whatever their loop type, whereas DOTween plays Yoyo
        /// sequences backwards on alternate loops.
        /// </summary>
        internal override void NewLoop()
        {
            // Restart: undo the children latest first, so the earliest captured values win.
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                Item it = m_items[i];
                it.done = false;
                if (it.tween != null)
                {
                    it.tween.completed = false;
                    if (it.tween.started) it.tween.Rewind();
                }
            }
        }

        internal override void Rewind()
        {
            curLoop = 0;
            if (m_items != null) NewLoop();
        }
    }

    // What WaitForCompletion hands to a coroutine: waits while the tween is alive and unfinished.
    class TweenWaiter : UnityEngine.CustomYieldInstruction
    {
        readonly Tween m_tween;
        public TweenWaiter(Tween t) { m_tween = t; }
        public override bool keepWaiting { get { return !m_tween.completed && !m_tween.Dead; } }
    }
}
