// Plain stand-in, written for this project, for the DOTween tweening library (DG.Tweening), the members the game
// calls. A graphic's fade (Graphic.DOFade) runs over the engine stand-in's frames (Time.deltaTime), linear whatever
// its ease, with its Yoyo loops, then its OnComplete; the other tweens set their end value at once and their
// OnComplete runs at once.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        Flash,
        InBack,
        InOutBack,
        InCirc,
        InOutCirc,
        InCubic,
        OutCubic,
        InOutCubic,
        InElastic
    }

    public enum LoopType
    {
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public delegate void TweenCallback();

    public class Tween
    {
        internal Action m_toStart;
        internal bool m_endless;
        // A tween that runs over frames: its loops and its OnComplete wait for its end.
        internal bool m_running;
        internal int m_loops = 1;
        internal TweenCallback m_onComplete;
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            return t;
        }

        // An even number of Yoyo loops ends where it started; -1 loops never end, so never complete.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loops = loops;
            if (loops < 0)
            {
                t.m_endless = true;
            }
            else if (!t.m_running && loops % 2 == 0 && loops > 0 && t.m_toStart != null)
            {
                t.m_toStart();
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t.m_running)
            {
                t.m_onComplete = action;
            }
            else if (action != null && !t.m_endless)
            {
                action();
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Done(Action toStart)
        {
            return new Tweener { m_toStart = toStart };
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var start = target.alpha;
            target.alpha = endValue;
            return Done(() => target.alpha = start);
        }

        // A canvas group's fade ends at once here, so none is left running to kill.
        public static int DOKill(this CanvasGroup target, bool complete = false)
        {
            return 0;
        }

        // On an inactive graphic, which no frame runs, it ends at once.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var start = target.color;
            if (target.isActiveAndEnabled)
            {
                var tween = new Tweener { m_running = true };
                target.StartCoroutine(Fade(target, start.a, endValue, duration, tween));
                return tween;
            }
            target.color = new Color(start.r, start.g, start.b, endValue);
            return Done(() => target.color = start);
        }

        // A step a frame; each Yoyo loop goes back the other way.
        static IEnumerator Fade(Graphic target, float start, float endValue, float duration, Tween tween)
        {
            for (int loop = 0; tween.m_endless || loop < tween.m_loops; loop++)
            {
                float time = 0;
                do
                {
                    yield return null;
                    time += Time.deltaTime;
                    float alpha = Mathf.Lerp(start, endValue, duration > 0 ? time / duration : 1);
                    var color = target.color;
                    target.color = new Color(color.r, color.g, color.b, loop % 2 == 0 ? alpha : start + endValue - alpha);
                }
                while (time < duration);
            }
            if (tween.m_onComplete != null)
                tween.m_onComplete();
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var start = target.anchoredPosition;
            target.anchoredPosition = endValue;
            return Done(() => target.anchoredPosition = start);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOAnchorPos(target, new Vector2(endValue, target.anchoredPosition.y), duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOAnchorPos(target, new Vector2(target.anchoredPosition.x, endValue), duration, snapping);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var start = target.localRotation;
            target.localEulerAngles = endValue;
            return Done(() => target.localRotation = start);
        }

        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            var startWidth = target.preferredWidth;
            var startHeight = target.preferredHeight;
            target.preferredWidth = endValue.x;
            target.preferredHeight = endValue.y;
            return Done(() => { target.preferredWidth = startWidth; target.preferredHeight = startHeight; });
        }
    }
}
