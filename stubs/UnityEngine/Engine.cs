// Stand-in for Unity: the frame loop that the host runs, with Time, Debug and Application.
// Not Unity's code; only what the game, the host and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        internal const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(MonoBehaviour behaviour, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static double time, fixedTime;

        // One frame: fixed steps (FixedUpdate, physics), Start for new behaviours, Update, due
        // Invokes, then coroutines.
        public static void Frame(float deltaTime) {
            time += deltaTime;
            while (fixedTime + FixedStep <= time + 1e-6) {
                fixedTime += FixedStep;
                Time.deltaTime = FixedStep;
                StartNew();
                Send("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = deltaTime;
            Time.time = (float)time;
            StartNew();
            Send("Update");
            foreach (var due in invokes.Where(i => i.time <= time + 1e-6).ToList()) {
                invokes.Remove(due);
                due.behaviour.Send(due.method);
            }
            foreach (var co in coroutines.ToList())
                if (co.behaviour.destroyed || !co.routine.MoveNext())
                    coroutines.Remove(co);
        }

        // Destroys everything and sets the clock back, for a new game.
        public static void Reset() {
            foreach (var o in objects.ToList())
                o.Kill();
            SceneManager.Reset();
            invokes.Clear();
            coroutines.Clear();
            Physics.contacts.Clear();
            time = fixedTime = 0;
            Time.time = 0;
            Application.Quitted = false;
        }

        static IEnumerable<Component> Live() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        static void StartNew() {
            foreach (var c in Live().Where(c => c.awoken && !c.started)) {
                c.started = true;
                c.Send("Start");
            }
        }

        static void Send(string message) {
            foreach (var c in Live().Where(c => c.started))
                c.Send(message);
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine($"{exception.GetType().Name}: {exception.Message}");
    }

    public static class Application {
        // Set by Quit: the host ends its loop.
        public static bool Quitted { get; internal set; }
        public static void Quit() => Quitted = true;
    }
}
