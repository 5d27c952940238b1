// Stands in for DOTween: DOTween.To tweens a float in scaled time, independent of any owner object.
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public class Tweener
    {
        readonly Core.DOSetter<float> setter;
        readonly float start, end, duration;
        float elapsed;

        internal Tweener(Core.DOSetter<float> setter, float start, float end, float duration)
        {
            this.setter = setter; this.start = start; this.end = end; this.duration = duration;
        }

        // One frame; DOTween's default ease (OutQuad). False once finished.
        internal bool Step()
        {
            elapsed += Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            setter(start + (end - start) * t * (2f - t));
            return t < 1f;
        }
    }

    public static class DOTween
    {
        public static Tweener To(Core.DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener tween = new Tweener(setter, startValue, endValue, duration);
            StandInRunner.Tick(tween.Step);
            return tween;
        }
    }
}
