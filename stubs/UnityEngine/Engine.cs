// Stand-in for the game engine's player loop: MonoBehaviour with its coroutines, and the one call
// that the host makes each frame (Engine.RunFrame) to run Start, Update and then the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready())
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly IEnumerator routine;
        private int yieldFrame;
        private float resumeTime;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>Runs the routine to its next yield.</summary>
        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            yieldFrame = Time.frameCount;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            resumeTime = wait == null ? 0f : Time.time + wait.seconds;
        }

        /// <summary>A yield waits at least until the next frame, then for its time or its coroutine.</summary>
        internal bool Ready()
        {
            if (Time.frameCount <= yieldFrame)
            {
                return false;
            }
            Coroutine inner = routine.Current as Coroutine;
            if (inner != null)
            {
                return inner.done;
            }
            return Time.time >= resumeTime - 1e-5f;
        }
    }

    public static class Engine
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        internal static void Register(Behaviour behaviour)
        {
            MonoBehaviour mono = behaviour as MonoBehaviour;
            if (mono != null)
            {
                behaviours.Add(mono);
            }
        }

        /// <summary>One frame: Start where due, Update, then the coroutines; the frame's input is then cleared.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (b.live && b.started)
                {
                    b.Send("Update");
                }
            }
            foreach (MonoBehaviour b in all)
            {
                b.StepCoroutines();
            }
            Input.touches = new Touch[0];
        }

        /// <summary>Forgets every object and all engine state, as a new process would start.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            Collider.all.Clear();
            Gizmos.lines.Clear();
            Time.frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.touches = new Touch[0];
            Input.mousePosition = Vector3.zero;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1920 by 1080 and can be set here, unlike Unity, where Screen.width
        /// and Screen.height are read-only and report the real screen or window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output here, unlike Unity, which sends the message to its own log and
        /// the Editor console.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>The host sets the frame's touches and pointer before it runs the frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }
}
