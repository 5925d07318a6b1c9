// Stand-in for DOTween's shortcut extensions (DG.Tweening), written from the game's calls, not
// DOTween's code. Each tween has its component as target (DOKill, destroyed targets) and reads
// its start value when it starts, after its delay.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly Func<float, float, float, float> F = (a, b, k) => a + (b - a) * k;
        static readonly Func<Vector3, Vector3, float, Vector3> V3 = (a, b, k) => a + (b - a) * k;
        static readonly Func<Color, Color, float, Color> C = (a, b, k) =>
            new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }

        /// <summary>
        /// Like the other moves here, this takes no snapping argument, unlike DOTween's DOMove,
        /// DOLocalMoveX and DOAnchorPos shortcuts, where snapping rounds the values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.position, x => target.position = x, endValue, duration, V3);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, F);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, x => target.localScale = x, endValue, duration, V3);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, F);
        }

        // Fast: each axis turns the short way; FastBeyond360: the angles are tweened as given.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Make(target, () => target.eulerAngles, x => target.eulerAngles = x, endValue, duration,
                (a, b, k) =>
                {
                    if (mode == RotateMode.Fast)
                        b = new Vector3(a.x + Short(b.x - a.x), a.y + Short(b.y - a.y), a.z + Short(b.z - a.z));
                    return a + (b - a) * k;
                });
        }

        static float Short(float d)
        {
            d %= 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration, F);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, F);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.alpha, x => target.alpha = x, endValue, duration, F);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration, F);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.fillAmount, x => target.fillAmount = x, endValue, duration, F);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.value, x => target.value = x, endValue, duration, F);
        }

        public static Tweener DOColor(this Light target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, x => target.color = x, endValue, duration, C);
        }

        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.backgroundColor, x => target.backgroundColor = x, endValue,
                duration, C);
        }
    }
}
