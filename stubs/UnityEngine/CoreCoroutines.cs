// Stand-in for the Unity engine's coroutines and yield instructions (WaitForSeconds, AsyncOperation, ...).
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal double until;
        internal int readyFrame;
        internal Coroutine waiter;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public class AsyncOperation
    {
        public bool isDone => progress >= 1f;
        public float progress { get; private set; }
        /// <summary>
        /// Progress rises by 0.3 per tick, so isDone turns true on the fourth tick (0.3, 0.6, 0.9,
        /// then capped at 1); Unity's progress follows real loading.
        /// </summary>
        internal void Tick() => progress = Math.Min(progress + 0.3f, 1f);
    }

    public static partial class PlayerLoop
    {
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity logs this as an error; this stub prints it to the console and, as Unity
                // does, returns null.
                Console.Out.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                Coroutine w = c.waiter;
                if (w != null && !w.done && w.wait == c && frame >= w.readyFrame && w.owner && w.owner.gameObject.activeInHierarchy) Advance(w);
                return;
            }
            object y = c.routine.Current;
            c.readyFrame = y is WaitForEndOfFrame ? frame : frame + 1;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested);
            c.wait = y;
            if (y is WaitForSeconds s) c.until = timeD + s.seconds;
            if (y is Coroutine child) child.waiter = c;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame && frame >= c.readyFrame;
            if (endOfFrame || frame < c.readyFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return timeD >= c.until;
                case Coroutine child: return child.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (Ready(c, endOfFrame)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner) c.done = true;
        }
    }
}
