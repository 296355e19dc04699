// Stand-in for DOTween's shortcut extensions (ShortcutExtensions, DOTweenModuleUI, DOTweenModuleSprite): tweens
// that move, scale, rotate, jump, shake, fade and colour Transforms, RectTransforms, UI graphics (Image, Text,
// TMP_Text) and SpriteRenderers. Each one's target is the component it changes.
using System;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Shortcut tweens read a component's property when the tween first renders and interpolate it
    /// towards the end value; jumps are one tween wrapped in a sequence. The snapping arguments are
    /// ignored here, while DOTween rounds the tweened values to whole numbers when snapping is
    /// true.
    /// </summary>
    public static class ShortcutExtensions
    {
        static Vector3 L(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        static Tweener V3(Component c, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            RunningTweens.Make(get, set, duration, (s, e) => L(s, end, e), c);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Moves by <paramref name="byValue"/>, adding only its own change so other tweens can move the same object.</summary>
        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return RunningTweens.Make(() => Vector3.zero, v => { t.position += v - applied; applied = v; }, duration, (s, e) => byValue * e, t);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode, false);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode, true);

        static Tweener Rotate(Transform t, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode, bool local)
        {
            switch (mode)
            {
                case RotateMode.LocalAxisAdd: return RunningTweens.Make(get, set, duration, (s, e) => s * Quaternion.Euler(end * e), t);
                case RotateMode.WorldAxisAdd:
                    return RunningTweens.Make(get, set, duration, (s, e) =>
                    {   // a world-space turn; for a local rotation it is taken through the parent's frame
                        var turn = Quaternion.Euler(end * e);
                        if (!local || t.parent == null) return turn * s;
                        var p = t.parent.rotation;
                        return Quaternion.Inverse(p) * turn * p * s;
                    }, t);
                default:
                    return RunningTweens.Make(() => get().eulerAngles, v => set(Quaternion.Euler(v)), duration, (s, e) =>
                    {
                        var d = end - s;
                        if (mode == RotateMode.Fast) d = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
                        return s + d * e;
                    }, t);
            }
        }

        static float Shortest(float a) { a %= 360f; return a > 180f ? a - 360f : a < -180f ? a + 360f : a; }

        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(t, () => t.position, v => t.position = v, endValue, jumpPower, numJumps, duration);
        public static Sequence DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            Jump(t, () => t.localPosition, v => t.localPosition = v, endValue, jumpPower, numJumps, duration);

        static Sequence Jump(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float power, int jumps, float duration)
        {
            jumps = Math.Max(1, jumps);
            // The whole jump is one linear tween with a rectified sine arc added along world up.
            // DOTween's DOJump instead builds a sequence of separate eased rising and falling
            // moves on Y.
            var move = RunningTweens.Make(get, set, duration, (s, e) =>
                L(s, end, e) + Vector3.up * (power * MathF.Abs(MathF.Sin(e * MathF.PI * jumps))), t).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(move).SetTarget(t);
        }

        /// <summary>Moves along the waypoints from the current position (see Path).</summary>
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            var p = new Path(pathType, path);
            return RunningTweens.Make(() => t.localPosition, v => t.localPosition = v, duration, (s, e) => p.GetPoint(s, e), t);
        }

        /// <summary>Shakes the scale around its start value, fading out, and ends on the start value.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true) =>
            RunningTweens.Make(() => t.localScale, v => t.localScale = v, duration, (s, e) =>
                e >= 1f ? s : s + Vector3.one * (strength * (fadeOut ? 1f - e : 1f) * MathF.Sin(e * vibrato * 2f * MathF.PI)), t);
    }

    public static class DOTweenModuleUI
    {
        static Tweener V2(Component c, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) =>
            RunningTweens.Make(get, set, duration, (s, e) => s + (end - s) * e, c);
        static Tweener Col(Component c, Func<Color> get, Action<Color> set, Color end, float duration) =>
            RunningTweens.Make(get, set, duration, (s, e) => s + (end - s) * e, c);
        static Tweener Alpha(Component c, Func<Color> get, Action<Color> set, float end, float duration) =>
            RunningTweens.Make(get, set, duration, (s, e) => { s.a += (end - s.a) * e; return s; }, c);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorMin(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            V2(t, () => t.anchorMin, v => t.anchorMin = v, endValue, duration);
        public static Tweener DOAnchorMax(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            V2(t, () => t.anchorMax, v => t.anchorMax = v, endValue, duration);

        /// <summary>Colour and fade of any UI graphic: Image, Text, TextMeshPro's TMP_Text.</summary>
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => Col(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Alpha(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) => Col(r, () => r.color, c => r.color = c, endValue, duration);
    }
}
