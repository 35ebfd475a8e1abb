// A small replacement for DOTween, written from the game's calls: the shortcuts that make tweens on components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float L(float a, float b, float e) { return a + (b - a) * e; }

        static Vector3 L(Vector3 a, Vector3 b, float e) { return new Vector3(L(a.x, b.x, e), L(a.y, b.y, e), L(a.z, b.z, e)); }

        static Vector3 Snap(Vector3 v, bool snap)
        {
            return snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        // Shortest signed turn from a to b, in degrees.
        static float DeltaAngle(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }

        // ---- Transform: position ----
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return new Tweener(t, duration, () => from = t.position, e => t.position = Snap(L(from, endValue, e), snapping));
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.position.x,
                e => { Vector3 p = t.position; p.x = L(from, endValue, e); t.position = p; });
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.position.y,
                e => { Vector3 p = t.position; p.y = L(from, endValue, e); t.position = p; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default(Vector3);
            return new Tweener(t, duration, () => from = t.localPosition, e => t.localPosition = Snap(L(from, endValue, e), snapping));
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.localPosition.x,
                e => { Vector3 p = t.localPosition; p.x = L(from, endValue, e); t.localPosition = p; });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.localPosition.y,
                e => { Vector3 p = t.localPosition; p.y = L(from, endValue, e); t.localPosition = p; });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.anchoredPosition.y,
                e => { Vector2 p = t.anchoredPosition; p.y = L(from, endValue, e); t.anchoredPosition = p; });
        }

        // ---- Transform: scale ----
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return new Tweener(t, duration, () => from = t.localScale, e => t.localScale = L(from, endValue, e));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.localScale.x,
                e => { Vector3 s = t.localScale; s.x = L(from, endValue, e); t.localScale = s; });
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(t, duration, () => from = t.localScale.y,
                e => { Vector3 s = t.localScale; s.y = L(from, endValue, e); t.localScale = s; });
        }

        // ---- Transform: rotation ----
        // Fast: each euler axis turns the shortest way to the end value. FastBeyond360 (DOLocalRotate): each axis turns
        // straight to the end value, full turns included. LocalAxisAdd: turns by endValue about the local axes.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return new Tweener(t, duration, () => start = t.rotation,
                    e => t.rotation = start * Quaternion.Euler(endValue * e));
            }
            // Any mode except LocalAxisAdd, FastBeyond360 included, takes the shortest turn here.
            // DOTween's DORotate with FastBeyond360 goes straight to the end value instead, full
            // turns included.
            Vector3 from = default(Vector3), by = default(Vector3);
            return new Tweener(t, duration,
                () => { from = t.rotation.eulerAngles; by = Turn(from, endValue); },
                e => t.rotation = Quaternion.Euler(from + by * e));
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return new Tweener(t, duration, () => start = t.localRotation,
                    e => t.localRotation = start * Quaternion.Euler(endValue * e));
            }
            Vector3 from = default(Vector3), by = default(Vector3);
            return new Tweener(t, duration,
                () => { from = t.localEulerAngles; by = mode == RotateMode.FastBeyond360 ? endValue - from : Turn(from, endValue); },
                e => t.localEulerAngles = from + by * e);
        }

        static Vector3 Turn(Vector3 from, Vector3 to)
        {
            return new Vector3(DeltaAngle(from.x, to.x), DeltaAngle(from.y, to.y), DeltaAngle(from.z, to.z));
        }

        // ---- Transform: jumps and shakes ----
        // X and Z go straight to the end; Y also ends at endValue.y, riding numJumps arcs of height jumpPower.
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(t, false, endValue, jumpPower, numJumps, duration, snapping);
        }

        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(t, true, endValue, jumpPower, numJumps, duration, snapping);
        }

        static Sequence Jump(Transform t, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            if (numJumps < 1) numJumps = 1;
            Vector3 from = default(Vector3);
            Tweener move = new Tweener(t, duration, () => from = local ? t.localPosition : t.position, e =>
            {
                float f = e * numJumps;
                f -= (float)Math.Floor(f);
                if (e >= 1f) f = 0f;
                Vector3 p = L(from, endValue, e);
                p.y += jumpPower * 4f * f * (1f - f);
                p = Snap(p, snapping);
                if (local) t.localPosition = p; else t.position = p;
            });
            move.ease = Ease.Linear;
            return DOTween.Sequence().Append(move);
        }

        // Random jolts in the XY plane, each turned about 180 degrees (give or take `randomness`) from the last,
        // shrinking to nothing when fadeOut is set; ends back at the start position.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 from = default(Vector3);
            Vector3[] points = null;
            Tweener tw = new Tweener(t, duration, () =>
            {
                from = t.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                points = new Vector3[n + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++)
                {
                    float size = fadeOut ? strength * (n - i) / n : strength;
                    float rad = angle * Mathf.Deg2Rad;
                    points[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0f);
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
            }, e =>
            {
                float s = Math.Max(0f, Math.Min(1f, e)) * (points.Length - 1);
                int i = Math.Min((int)s, points.Length - 2);
                t.localPosition = Snap(L(from + points[i], from + points[i + 1], s - i), snapping);
            });
            tw.ease = Ease.Linear;
            return tw;
        }

        // ---- Fades: alpha only, not clamped ----
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(r, duration, () => from = r.color.a,
                e => { Color c = r.color; c.a = L(from, endValue, e); r.color = c; });
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(g, duration, () => from = g.color.a,
                e => { Color c = g.color; c.a = L(from, endValue, e); g.color = c; });
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(g, duration, () => from = g.alpha, e => g.alpha = L(from, endValue, e));
        }

        // ---- By target ----
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static int DOPause(this Component target) { return DOTween.Pause(target); }
    }
}
