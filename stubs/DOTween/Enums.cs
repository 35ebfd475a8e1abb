// A small replacement for DOTween, written from the game's calls: enums, the callback delegate and the DG namespace.
namespace DG
{
    // Four game files write `using DG;`; they only need the namespace to exist.
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutSine, OutQuad, OutQuart, InBack, OutBack, InExpo, OutBounce, Flash }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    static class EaseCurve
    {
        const float Overshoot = 1.70158f;

        // Maps linear progress t (0..1) to eased progress (may leave 0..1 for the Back eases).
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1f);
                case Ease.OutQuart: { float u = 1f - t; return 1f - u * u * u * u; }
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f; }
                case Ease.InExpo: return t <= 0f ? 0f : (float)System.Math.Pow(2, 10 * (t - 1f));
                case Ease.OutBounce: return Bounce(t);
                case Ease.Flash:
                    // To the end, back to the start, and to the end again.
                    if (t < 1f / 3f) return t * 3f;
                    if (t < 2f / 3f) return 2f - t * 3f;
                    return t * 3f - 2f;
                default: { float u = 1f - t; return 1f - u * u; } // OutQuad
            }
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
