// Stand-in for the DOTween tweening library: Transform shortcuts, linear tweens on scaled frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        internal Transform target;
        Func<Vector3> get;
        Action<Vector3> set;
        Vector3 from, to;
        float duration, elapsed;
        bool started, killed;

        internal static Tweener Start(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            var tw = new Tweener { target = t, get = get, set = set, to = to, duration = duration };
            running.Add(tw);
            PlayerLoop.onTick -= Tick;
            PlayerLoop.onTick += Tick;
            return tw;
        }

        static void Tick()
        {
            foreach (var tw in running.ToArray())
            {
                if (tw.target == null) tw.killed = true;
                else tw.Advance(Time.deltaTime);
            }
            running.RemoveAll(tw => tw.killed);
        }

        void Advance(float dt)
        {
            if (!started) { from = get(); started = true; }
            elapsed += dt;
            // Progress is linear in this stub, while DOTween's default ease is OutQuad unless its
            // settings change it.
            float k = duration <= 0f || elapsed >= duration ? 1f : elapsed / duration;
            set(from + (to - from) * k);
            if (k >= 1f) killed = true;
        }

        internal static void Kill(Transform t, bool complete)
        {
            foreach (var tw in running)
                if (ReferenceEquals(tw.target, t))
                {
                    if (complete) tw.set(tw.to);
                    tw.killed = true;
                }
            running.RemoveAll(tw => tw.killed);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            Tweener.Start(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Tweener.Start(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Tweener.Start(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static void DOKill(this Transform t, bool complete = false) => Tweener.Kill(t, complete);
    }
}
