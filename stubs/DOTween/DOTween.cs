/*
 * Stand-in for DOTween (DG.Tweening): position tweens and a position shake, moved on by the
 * engine's frames (scaled time) from one hidden object; each ends exactly on its target and then
 * calls OnComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    internal class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Transform target, float duration, Action<float> apply)
        {
            if (instance == null)
            {
                tweens.Clear();
                instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tweener tween in tweens.ToList())
            {
                if (tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                float done = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                tween.apply(done);
                if (done >= 1)
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            // Moves at a steady rate here, whereas DOTween's default ease is OutQuad.
            return DOTweenComponent.Add(target, duration, t => target.localPosition = start + (endValue - start) * t);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTweenComponent.Add(target, duration, t => target.position = start + (endValue - start) * t);
        }

        /// <summary>Shakes around the start position, fading out when asked, and ends back on it.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = target.position;
            return DOTweenComponent.Add(target, duration, t =>
            {
                // vibrato, randomness and snapping are ignored here and each frame jumps to a
                // fresh random offset, whereas DOTween uses them to shape the shake.
                float amount = t >= 1 ? 0 : strength * (fadeOut ? 1 - t : 1);
                target.position = start + new Vector3(UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount), 0);
            });
        }
    }
}
