// Stand-in for DOTween (DG.Tweening): linear tweens advanced by Loop.TweenStep in scaled time, Sequences, loops, OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal int loops = 1;                 // -1 = infinite
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool playing = true, killed, started;
        internal float elapsed;                 // time inside the current loop
        internal int completedLoops;

        internal abstract void Startup();       // captures the start values (first update, as DOTween does)
        internal abstract void Apply(float p);  // sets the value at fraction p of one loop

        // Ends quietly when its target (or a Sequence's member's target) was destroyed.
        internal virtual bool TargetGone() => !ReferenceEquals(target, null) && target == null;

        internal virtual void OnLoopRestart() { }

        // Advances by dt; true when the last loop has ended.
        internal bool Advance(float dt)
        {
            if (!started) { started = true; Startup(); }
            if (duration <= 0f)
            {
                Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f);
                return true;
            }
            elapsed += dt;
            while (elapsed >= duration)
            {
                elapsed -= duration;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Apply(loopType == LoopType.Yoyo && completedLoops % 2 == 0 ? 0f : 1f);
                    return true;
                }
                OnLoopRestart();
            }
            float f = elapsed / duration;
            // LoopType.Incremental plays like Restart in this stub, and every loop runs again from
            // the start value captured once. DOTween adds the whole change again on each loop.
            Apply(loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? 1f - f : f);
            return false;
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup();
        internal override void Apply(float p) => apply(p);
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            DOTween.active.Remove(t);
            items.Add(t);
            // Only one loop of the member counts, so its loops and loop type are ignored inside
            // the sequence. DOTween plays a nested tween's finite loops and counts them in the
            // sequence's length.
            duration += t.duration;
            return this;
        }

        internal override void Startup() { }

        internal override bool TargetGone()
        {
            foreach (Tween t in items)
                if (t.TargetGone()) return true;
            return false;
        }

        // Places every member at the sequence time p * duration: the ones before it at their end,
        // the one under it part way; members capture their start values when first reached.
        internal override void Apply(float p)
        {
            float time = p * duration, offset = 0f;
            foreach (Tween t in items)
            {
                if (time < offset) break;
                if (!t.started) { t.started = true; t.Startup(); }
                t.Apply(t.duration <= 0f ? 1f : Mathf.Min(1f, (time - offset) / t.duration));
                offset += t.duration;
            }
        }

        // LoopType.Restart: the members go back to their start values.
        internal override void OnLoopRestart()
        {
            if (loopType == LoopType.Restart)
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].started) items[i].Apply(0f);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            Loop.TweenStep += Update;
        }

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        static void Update(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || !t.playing) continue;
                if (t.TargetGone()) { t.killed = true; continue; }
                bool done;
                try { done = t.Advance(dt); }
                catch (Exception e) { Debug.LogException(e); t.killed = true; continue; }
                if (!done) continue;
                t.killed = true;
                try { t.onComplete?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            active.RemoveAll(t => t.killed);
        }

        internal static Tweener To(UnityEngine.Object target, float duration, Action startup, Action<float> apply)
            => Add(new Tweener(target, duration, startup, apply));
    }

    // Members callable on a null Tween, as in the library: they do nothing (IsPlaying gives false).
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete)
            {
                if (!t.started) { t.started = true; t.Startup(); }
                t.Apply(t.loopType == LoopType.Yoyo && t.loops > 0 && t.loops % 2 == 0 ? 0f : 1f);
            }
            t.killed = true;
            if (complete) t.onComplete?.Invoke();
        }

        public static void Pause(this Tween t)
        {
            if (t != null) t.playing = false;
        }

        public static bool IsPlaying(this Tween t) => t != null && !t.killed && t.playing;
    }

    public static class TweenSettingsExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null) return t;
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Every shortcut moves its value linearly in p. DOTween's default ease is OutQuad, so
        /// values between start and end differ from the library's.
        /// </summary>
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        /// <summary>
        /// The snapping argument of every shortcut that takes it is ignored in this stub. When it
        /// is true, DOTween rounds the moved values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = default;
            return DOTween.To(t, duration, () => start = t.position, p => t.position = Vector3.Lerp(start, end, p));
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.To(t, duration, () => start = t.position.x, p => { Vector3 v = t.position; v.x = Lerp(start, end, p); t.position = v; });
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.To(t, duration, () => start = t.position.y, p => { Vector3 v = t.position; v.y = Lerp(start, end, p); t.position = v; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = default;
            return DOTween.To(t, duration, () => start = t.localPosition, p => t.localPosition = Vector3.Lerp(start, end, p));
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
        {
            float start = 0f;
            return DOTween.To(t, duration, () => start = t.localPosition.y, p => { Vector3 v = t.localPosition; v.y = Lerp(start, end, p); t.localPosition = v; });
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 start = default;
            return DOTween.To(t, duration, () => start = t.localScale, p => t.localScale = Vector3.Lerp(start, end, p));
        }

        public static Tweener DOScale(this Transform t, float end, float duration) => DOScale(t, new Vector3(end, end, end), duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            float start = 0f;
            return DOTween.To(t, duration, () => start = t.localScale.y, p => { Vector3 v = t.localScale; v.y = Lerp(start, end, p); t.localScale = v; });
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        {
            float start = 0f;
            return DOTween.To(r, duration, () => start = r.color.a, p => { Color c = r.color; c.a = Lerp(start, end, p); r.color = c; });
        }
    }
}
