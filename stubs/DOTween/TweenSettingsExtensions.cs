// A small replacement for DOTween, written from the game's calls: the chained settings on tweens and sequences.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        // Tweens play by themselves; Play only lifts a pause.
        public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }

        // For `yield return` in a coroutine: resumes once the tween completes or is killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new TweenWaiter(t); }
    }
}
