// Stands in for DOTween (DG.Tweening): DOTween.To (a tween of any value reached through a getter
// and a setter; the colours that the game fades) and the Transform shortcuts that the game calls.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// This stub has only the Color overload of To, whereas DOTween also has To overloads for
        /// float, int, Vector3 and other value types.
        /// </summary>
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Color from = getter();
                return t => setter(from + (endValue - from) * t);
            }, null);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = from + (endValue - from) * t;
            }, () => target != null);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = from + (endValue - from) * t;
            }, () => target != null);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = from + (endValue - from) * t;
            }, () => target != null);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener(duration, () =>
            {
                Quaternion from = target.rotation;
                return t => target.rotation = Quaternion.Slerp(from, endValue, t);
            }, () => target != null);
        }
    }
}
