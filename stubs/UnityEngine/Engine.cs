// Stand-in for the Unity engine's host side: the frame loop with its messages (Awake, Start,
// Update, OnDestroy, OnApplicationQuit), Invoke and coroutines, scene loading, and the console
// player that takes the place of the screen and input.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int sceneToLoad = -1;
        static readonly List<(MonoBehaviour owner, float at, Action action)> timers = new List<(MonoBehaviour, float, Action)>();
        static bool building;

        /// <summary>Scene objects that are active in the hierarchy, roots first.</summary>
        internal static IEnumerable<GameObject> Live() => roots.ToList().SelectMany(r => r.transform.Walk(true));

        /// <summary>The components of type T on those objects, as a list that outlives changes to the scene.</summary>
        internal static List<T> LiveComponents<T>() => Live().SelectMany(g => g.components).OfType<T>().ToList();

        /// <summary>Calls a message by name on the behaviour's own type, logging what it throws.</summary>
        internal static void Send(MonoBehaviour behaviour, string method, object arg = null)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null) return;
            try
            {
                info.Invoke(behaviour, info.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Runs Awake once on every behaviour below the object that is active in the hierarchy.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            // While a scene builder runs, Awake is held back and runs on all roots once it
            // returns, unlike Unity, whose AddComponent calls Awake at once on an active object.
            if (building || !gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform.children.ToList()) Awaken(child.gameObject);
        }

        internal static void Schedule(MonoBehaviour owner, float delay, Action action) => timers.Add((owner, Time.time + delay, action));

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return;
            }
            // A coroutine keeps stepping while its owner exists, even if the owner's object is
            // deactivated, unlike Unity, which stops an object's coroutines when it is
            // deactivated.
            Schedule(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => Step(owner, routine));
        }

        /// <summary>
        /// Of the lifecycle messages, only Awake, Start, Update, OnDestroy and OnApplicationQuit
        /// are sent in this stub; Unity also sends OnEnable and OnDisable.
        /// </summary>
        public static void Frame()
        {
            Time.time += FrameTime;
            foreach (MonoBehaviour behaviour in LiveComponents<MonoBehaviour>())
            {
                if (!behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, "Update");
            }
            var due = timers.Where(t => t.at <= Time.time).ToList();
            timers.RemoveAll(due.Contains);
            foreach (var timer in due.Where(t => t.owner))
            {
                timer.action();
            }
            Input.keys.Clear();

            foreach (Object obj in destroyQueue.ToList()) Remove((obj as Component)?.gameObject ?? (GameObject)obj);
            destroyQueue.Clear();
            if (sceneToLoad < 0) return;
            int index = sceneToLoad;
            sceneToLoad = -1;
            foreach (GameObject root in roots.Where(r => !r.keep).ToList()) Remove(root);
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject root in roots.ToList()) Awaken(root);
        }

        static void Remove(GameObject gameObject)
        {
            if (gameObject.destroyed) return;
            List<GameObject> all = gameObject.transform.Walk(false).ToList();
            foreach (MonoBehaviour behaviour in all.SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.awoken))
            {
                Send(behaviour, "OnDestroy");
            }
            foreach (Object obj in all.SelectMany(g => g.components).Concat<Object>(all)) obj.destroyed = true;
            gameObject.transform.Detach();
        }

        /// <summary>Runs frames for that long, at about 60 a second.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime)
            {
                Frame();
                Thread.Sleep(16);
            }
        }

        /// <summary>The console player: one command a line, frames running between commands.</summary>
        public static void Play(TextReader input)
        {
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = input.ReadLine()) != null;) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            while (!lines.IsCompleted)
            {
                if (lines.TryTake(out string line))
                {
                    if (line.Trim() == "quit") break;
                    try
                    {
                        Execute(line);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                Run(FrameTime);
            }
            foreach (MonoBehaviour behaviour in LiveComponents<MonoBehaviour>())
            {
                Send(behaviour, "OnApplicationQuit");
            }
            Environment.Exit(0);
        }

        /// <summary>One console command: click, type, toggle, key, wait or show.</summary>
        public static void Execute(string line)
        {
            Match match = Regex.Match(line, "^\\s*(\\S*)\\s*(\"[^\"]*\"|\\S*) ?(.*)$");
            string command = match.Groups[1].Value, path = match.Groups[2].Value.Trim('"'), rest = match.Groups[3].Value;
            switch (command)
            {
                case "":
                    return;
                case "wait":
                    Run(float.Parse(path));
                    return;
                case "key":
                    foreach (string key in (path + " " + rest).Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    {
                        Input.keys.Add(Enum.Parse<KeyCode>(key, true));
                    }
                    return;
                case "show" when path == "":
                    foreach (GameObject root in roots.ToList()) Show(root.transform, "");
                    return;
            }
            GameObject target = roots.Select(r => path == r.name ? r.transform : path.StartsWith(r.name + "/") ? r.transform.Find(path.Substring(r.name.Length + 1)) : null)
                .FirstOrDefault(t => t != null)?.gameObject;
            if (target == null)
            {
                Console.WriteLine("not found: " + path);
                return;
            }
            if (command == "show")
            {
                Show(target.transform, "");
                return;
            }
            if (!target.activeInHierarchy)
            {
                Console.WriteLine("refused: " + path + " is inactive");
                return;
            }
            switch (command)
            {
                case "click":
                    foreach (IPointerDownHandler handler in target.components.OfType<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
                    foreach (IPointerUpHandler handler in target.components.OfType<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData());
                    target.GetComponent<Button>()?.onClick.Invoke();
                    break;
                case "type":
                    target.GetComponent<InputField>().text = rest;
                    break;
                case "toggle":
                    target.GetComponent<Toggle>().isOn = rest.Trim() == "on";
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }

        static void Show(Transform transform, string indent)
        {
            string line = indent + transform.name + (transform.gameObject.activeSelf ? "" : " (inactive)");
            if (transform.GetComponent<InputField>() is InputField field) line += " [" + field.text + "]";
            if (transform.GetComponent<Toggle>() is Toggle toggle) line += toggle.isOn ? " [on]" : " [off]";
            if (transform.GetComponent<Scrollbar>() is Scrollbar scrollbar) line += " [" + scrollbar.value + "]";
            Console.WriteLine(line);
            foreach (Transform child in transform.children) Show(child, indent + "  ");
        }
    }
}
