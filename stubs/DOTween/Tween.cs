// Stand-in for DOTween (DG.Tweening): the Tween members the scripts call, and the one creation call
// that FadeManager uses, Image.DOFade. A tween moves its value each frame, forward or, with
// isBackwards, back, and stops at either end; unless auto-kill is off it is killed at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        public bool isBackwards;
        private readonly float duration;
        private readonly Action<float> apply;
        private float elapsed;
        private bool playing = true;
        private bool autoKill = true;
        private bool killed;

        internal Tween(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        public Tween SetAutoKill(bool autoKillOnCompletion)
        {
            autoKill = autoKillOnCompletion;
            return this;
        }

        public void Play()
        {
            playing = !killed;
        }

        public bool IsPlaying()
        {
            return playing;
        }

        internal void Advance(float seconds)
        {
            if (!playing)
            {
                return;
            }
            elapsed = Mathf.Clamp(elapsed + (isBackwards ? -seconds : seconds), 0f, duration);
            apply(duration > 0f ? elapsed / duration : 1f);
            if (elapsed == (isBackwards ? 0f : duration))
            {
                playing = false;
                killed = autoKill;
            }
        }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>
        /// Fades the image's alpha from its value now to endValue.
        /// </summary>
        public static Tween DOFade(this Image target, float endValue, float duration)
        {
            float startValue = target.color.a;
            return new Tween(duration, t =>
            {
                Color color = target.color;
                color.a = startValue + (endValue - startValue) * t;
                target.color = color;
            });
        }
    }

    /// <summary>
    /// Moves every tween once a frame, from a hidden object that it makes in the scene.
    /// </summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Advance(Time.deltaTime);
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Stand-in: the namespace exists because a script imports it; nothing in it is used.
    /// </summary>
    public static class CoreNamespace
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// Stand-in: the namespace exists because a script imports it; nothing in it is used.
    /// </summary>
    public static class OptionsNamespace
    {
    }
}
