// Stand-in for DG.Tweening.ShortcutExtensions and DOTween's Sprite and UI modules: tweens of a Transform, a SpriteRenderer or a UI Graphic, with it as target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, false, false, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, false, true, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, true, false, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, true, true, endValue, duration);
        }

        /// <summary>Turns about z only, the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The x and y of endValue are ignored in this stub, unlike DOTween, which tweens all
            // three angles.
            return RotateZ(target, () => target.rotation, q => target.rotation = q, endValue.z, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // Like DORotate here, only endValue.z is tweened and x and y are dropped, unlike
            // DOTween's DOLocalRotate, which tweens all three Euler angles.
            return RotateZ(target, () => target.localRotation, q => target.localRotation = q, endValue.z, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        /// <summary>Moves to endValue along numJumps parabolic arcs, each jumpPower high above the straight line.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 start = Vector3.zero;
            Tweener arc = new Tweener(target, duration, () => start = target.localPosition, p =>
            {
                Vector3 v = start + (endValue - start) * p;
                float f = p * numJumps % 1f;
                v.y += 4f * jumpPower * f * (1f - f);
                target.localPosition = v;
            }).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(arc).SetTarget(target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        /// <summary>Image and Text.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);
        }

        private static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        private static Tweener MoveAxis(Transform target, bool local, bool y, float endValue, float duration)
        {
            return Tweener.Make(target, () =>
            {
                Vector3 v = local ? target.localPosition : target.position;
                return y ? v.y : v.x;
            }, a =>
            {
                Vector3 v = local ? target.localPosition : target.position;
                if (y)
                    v.y = a;
                else
                    v.x = a;
                if (local)
                    target.localPosition = v;
                else
                    target.position = v;
            }, endValue, duration);
        }

        private static Tweener RotateZ(Transform target, Func<Quaternion> get, Action<Quaternion> set, float endZ, float duration)
        {
            float start = 0f;
            float change = 0f;
            return new Tweener(target, duration, () =>
            {
                start = get().eulerAngles.z;
                change = ((endZ - start) % 360f + 540f) % 360f - 180f;
            }, p => set(Quaternion.Euler(0f, 0f, start + change * p)));
        }
    }
}
