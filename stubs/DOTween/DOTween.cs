// Stand-in for DOTween (DG.Tweening): colour tweens of UI graphics over scaled time, with OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal Graphic target;
        internal Color from, to;
        internal float duration, elapsed;
        internal Action onComplete;

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOColor(this Image target, Color to, float duration) => TweenRunner.Add(target, to, duration);
        public static Tween DOColor(this Text target, Color to, float duration) => TweenRunner.Add(target, to, duration);
    }

    /// <summary>Moves the running tweens on each frame, as DOTween's own object does.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(Graphic target, Color to, float duration)
        {
            if (runner == null)
            {
                tweens.Clear();
                var holder = new GameObject("[DOTween]");
                DontDestroyOnLoad(holder);
                runner = holder.AddComponent<TweenRunner>();
            }
            var tween = new Tween { target = target, from = target.color, to = to, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += Time.deltaTime;
                // The colour moves linearly here, while DOTween's default ease is OutQuad, so
                // intermediate colours differ from the real library's.
                t.target.color = Color.Lerp(t.from, t.to, t.duration > 0 ? t.elapsed / t.duration : 1);
                if (t.elapsed >= t.duration)
                {
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }
    }
}
