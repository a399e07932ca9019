// Stand-in for DOTween (DG.Tweening): the DOTween entry points, the tween settings and the shortcuts the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, () => getter(), v => setter(v), endValue, duration, Lerp.Float, Lerp.AddFloat);
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new ValueTweener<float>(null, () => startValue, v => setter(v), endValue, duration, Lerp.Float, Lerp.AddFloat);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Tween.Find(targetOrId);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        public static int Restart(object id, bool includeDelay = true, float changeDelayTo = -1)
        {
            var found = Tween.Find(id);
            foreach (var t in found) t.Restart(includeDelay, changeDelayTo);
            return found.Count;
        }
    }

    static class Lerp
    {
        internal static float Float(float a, float b, float t) { return a + (b - a) * t; }
        internal static float AddFloat(float a, float b) { return a + b; }
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
        internal static Vector2 AddV2(Vector2 a, Vector2 b) { return a + b; }
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        internal static Vector3 AddV3(Vector3 a, Vector3 b) { return a + b; }
        internal static Color Color(Color a, Color b, float t) { return a + (b - a) * t; }
        internal static Color AddColor(Color a, Color b) { return a + b; }

        // Euler end angles moved to the nearest turn of the start (RotateMode.Fast).
        internal static Vector3 Shortest(Vector3 s, Vector3 e)
        {
            return new Vector3(s.x + Turn(e.x - s.x), s.y + Turn(e.y - s.y), s.z + Turn(e.z - s.z));
        }

        static float Turn(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        /// <summary>
        /// The period is ignored here; in DOTween it shapes the elastic and flash eases, with the
        /// overshoot also serving as their amplitude.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot, float period) where T : Tween { t.overshoot = overshoot; return t.SetEase(ease); }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; t.ease = Ease.Linear; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        /// <summary>
        /// The recyclable flag is ignored here; in DOTween it decides whether a killed tween is
        /// pooled and reused.
        /// </summary>
        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T From<T>(this T t) where T : Tweener { t.MakeFrom(); return t; }
        public static T Play<T>(this T t) where T : Tween { if (t.active) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(Component c, Func<float> get, Action<float> set, float end, float duration)
        {
            return new ValueTweener<float>(c, get, set, end, duration, Lerp.Float, Lerp.AddFloat);
        }

        static Tweener Make(Component c, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return new ValueTweener<Vector3>(c, get, set, end, duration, Lerp.V3, Lerp.AddV3);
        }

        static Tweener Make(Component c, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return new ValueTweener<Vector2>(c, get, set, end, duration, Lerp.V2, Lerp.AddV2);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, v => { var s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
        }

        /// <summary>
        /// Snapping is ignored here and in every other shortcut; in DOTween, true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.x, v => { var p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.y, v => { var p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.z, v => { var p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                var from = Quaternion.identity;
                return Make(target, () => { from = target.localRotation; return Vector3.zero; }, v => target.localRotation = from * Quaternion.Euler(v), endValue, duration);
            }
            return new ValueTweener<Vector3>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                Lerp.V3, Lerp.AddV3, mode == RotateMode.Fast ? Lerp.Shortest : (Func<Vector3, Vector3, Vector3>)null);
        }

        // Swings the scale by punch and back, vibrato times, the swings beyond the start scaled by elasticity.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Func<Vector3, Vector3, float, Vector3> wave = (start, amount, t) =>
            {
                float s = Mathf.Sin(t * Mathf.PI * vibrato);
                return start + amount * ((1 - t) * (s < 0 ? s * elasticity : s));
            };
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, punch, duration, wave, Lerp.AddV3).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition.x, v => { var p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition.y, v => { var p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v, endValue, duration, Lerp.Color, Lerp.AddColor);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.value, v => target.value = v, endValue, duration);
        }

        // Moves to endValue in numJumps arcs of jumpPower height.
        public static Tweener DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // Here the jump is a single tweener that adds an arc to a straight path; DOTween's
            // DOJumpAnchorPos builds and returns a Sequence instead.
            Func<Vector2, Vector2, float, Vector2> arc = (a, b, t) => a + (b - a) * t + new Vector2(0, jumpPower * Mathf.Abs(Mathf.Sin(t * Mathf.PI * numJumps)));
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, arc, Lerp.AddV2);
        }
    }
}
