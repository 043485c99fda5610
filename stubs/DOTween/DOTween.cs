// Replacement for DOTween (DG.Tweening), written from the game's calls: tweens, sequences and the
// shortcuts the scripts use, advanced by the engine stand-in's frame loop. Only the members called.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);
    public enum Ease { Unset = 0, Linear = 1, OutQuad = 6, InOutCubic = 10, InOutCirc = 22 }
    public enum LoopType { Restart = 0, Yoyo = 1, Incremental = 2 }
    public enum RotateMode { Fast = 0, FastBeyond360 = 1, WorldAxisAdd = 2, LocalAxisAdd = 3 }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate, onPlay;
        internal bool paused, killed, started, completed, inSequence;
        internal object target;

        internal Tween() { DOTween.active.Add(this); }
        internal float FullDuration => loops < 0 ? duration : duration * loops;

        internal virtual void Begin() { }
        internal abstract void Apply(float progress, int loopIndex);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.InOutCirc:
                    return t < 0.5f ? (1 - (float)Math.Sqrt(1 - 4 * t * t)) / 2 : ((float)Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        // moves the tween to `time` within its loops; returns true once it has completed
        internal bool GoTo(float time)
        {
            if (killed || completed) return completed;
            if (!started) { started = true; Begin(); onPlay?.Invoke(); }
            while (true)
            {
                if (loops >= 0 && loop >= loops - 1 && time >= duration)
                {
                    Apply(1, loop);
                    completed = true;
                    onUpdate?.Invoke();
                    onComplete?.Invoke();
                    return true;
                }
                if (time >= duration && duration > 0) { Apply(1, loop); time -= duration; loop++; continue; }
                elapsed = time;
                Apply(duration <= 0 ? 1 : time / duration, loop);
                onUpdate?.Invoke();
                return false;
            }
        }
        internal float Eased(float progress, int loopIndex)
        {
            float p = loopType == LoopType.Yoyo && loopIndex % 2 == 1 ? 1 - progress : progress;
            float e = Evaluate(ease, p);
            return loopType == LoopType.Incremental ? e + loopIndex : e;
        }
    }

    public abstract class Tweener : Tween { }

    public class Sequence : Tween
    {
        internal List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        internal HashSet<int> fired = new HashSet<int>();
        internal Sequence() { ease = Ease.Linear; }
        /// <summary>
        /// Items are placed by raw progress, so SetEase and Yoyo have no effect on a Sequence here.
        /// Nested tweens that finished stay completed and fired is never cleared, so a looping
        /// Sequence does not replay them or its callbacks on later loops. DOTween eases sequences
        /// and replays their contents each loop.
        /// </summary>
        internal override void Apply(float progress, int loopIndex)
        {
            float at = progress * duration;
            for (int i = 0; i < items.Count; i++)
            {
                var (start, tween, callback) = items[i];
                if (at < start - 1e-5f) continue;
                if (tween != null) tween.GoTo(at - start);
                else if (fired.Add(i)) callback?.Invoke();
            }
        }
    }

    public class DOTween
    {
        internal static List<Tween> active = new List<Tween>();
        static DOTween() { Player.OnTweens = Update; Player.OnReset = () => active.Clear(); }

        internal static void Update()
        {
            foreach (var t in active.ToList())
            {
                if (t.killed || t.completed) { active.Remove(t); continue; }
                if (t.inSequence || t.paused) continue;
                if (t.target is UnityEngine.Object o && !o) { t.killed = true; continue; }
                if (t.GoTo(t.elapsed + Time.deltaTime)) active.Remove(t);
            }
        }

        public static Sequence Sequence() => new Sequence();
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float, float, FloatOptions>(getter, setter, _ => endValue, (a, b, t) => a + (b - a) * t, duration);
        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, _ => endValue, (a, b, t) => a + (b - a) * t, duration);
    }

    public class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored: the delay counts Time.deltaTime like every tween here, while
        /// DOTween waits in unscaled time when it is true (the default).
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence();
            s.AppendInterval(delay).AppendCallback(callback);
            return s;
        }
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new TweenerCore<float, float, FloatOptions>(() => from, x => onVirtualUpdate(x), _ => to, (a, b, t) => a + (b - a) * t, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            t.inSequence = true;
            s.items.Add((s.duration, t, null));
            s.duration += t.FullDuration;
            return s;
        }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.items.Add((s.duration, null, callback)); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, LoopType.Restart);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.paused = false; return t; }
        public static void Kill(this Tween t, bool complete = false) { if (t == null) return; if (complete) t.Complete(true); t.killed = true; }
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || t.killed || t.completed) return;
            if (!withCallbacks) t.onComplete = null;
            if (t.loops < 0) t.loops = t.loop + 1;
            t.GoTo(t.FullDuration);
        }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Component target, DOGetter<Vector3> get, DOSetter<Vector3> set, Func<Vector3, Vector3> end, float duration) =>
            new TweenerCore<Vector3, Vector3, VectorOptions>(get, set, end, (a, b, t) => a + (b - a) * t, duration) { target = target };

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, x => target.localPosition = x, _ => endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, x => target.localPosition = x, s => new Vector3(endValue, s.y, s.z), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, x => target.localPosition = x, s => new Vector3(s.x, endValue, s.z), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.localPosition, x => target.localPosition = x, s => new Vector3(s.x, s.y, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(target, () => target.position, x => target.position = x, _ => endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, x => target.localScale = x, _ => endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);
        /// <summary>
        /// Every mode but Fast adds endValue to the start angles, so FastBeyond360 turns by
        /// endValue here instead of to it, as DOTween does. Fast lerps each Euler component in a
        /// straight line, so 350 to 10 swings back through 180 instead of taking DOTween's short
        /// way.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.localEulerAngles, x => target.localEulerAngles = x,
                s => mode == RotateMode.Fast ? endValue : s + endValue, (a, b, t) => a + (b - a) * t, duration) { target = target };
        public static int DOKill(this Component target, bool complete = false)
        {
            var mine = DOTween.active.Where(t => !t.killed && !t.completed && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in mine) t.Kill(complete);
            return mine.Count;
        }
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) =>
            new TweenerCore<Color, Color, ColorOptions>(() => target.color, x => target.color = x, s => new Color(s.r, s.g, s.b, endValue),
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), duration) { target = target };
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // T1 is the property's type, T2 the type tweened (Euler angles for rotations)
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        readonly DOGetter<T2> getter;
        readonly DOSetter<T2> setter;
        readonly Func<T2, T2> end;
        readonly Func<T2, T2, float, T2> lerp;
        T2 from, to;

        internal TweenerCore(DOGetter<T2> getter, DOSetter<T2> setter, Func<T2, T2> end, Func<T2, T2, float, T2> lerp, float duration)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.lerp = lerp; this.duration = duration;
        }
        internal override void Begin() { from = getter(); to = end(from); }
        internal override void Apply(float progress, int loopIndex)
        {
            if (target is UnityEngine.Object o && !o) { killed = true; return; }
            setter(lerp(from, to, Eased(progress, loopIndex)));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
}
