// Stand-in for Unity's player loop (UnityEngine): MonoBehaviour messages, coroutines, Instantiate,
// Destroy, scene loading and the frame loop that the host (example/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(new Coroutine { owner = this, routine = routine });

        public Coroutine StartCoroutine(string methodName) => Engine.Run(new Coroutine
        {
            owner = this,
            name = methodName,
            routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null),
        });

        public void StopCoroutine(string methodName) => Engine.coroutines.ForEach(c => c.done |= c.owner == this && c.name == methodName);
        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.done |= c.owner == this);
    }

    /// <summary>
    /// Unlike Unity's Coroutine, this class is not a YieldInstruction. A routine that yields the
    /// Coroutine returned by StartCoroutine therefore resumes on the next frame instead of waiting
    /// for that coroutine to finish.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal Func<bool> wait;
        internal bool atEnd, done;
        internal int after;
    }

    public class YieldInstruction
    {
        internal virtual Func<bool> Wait() => null;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
        internal override Func<bool> Wait() { float end = Time.time + seconds; return () => Time.time >= end; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        private readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
        internal override Func<bool> Wait() { float end = Time.realtimeSinceStartup + seconds; return () => Time.realtimeSinceStartup >= end; }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        internal override Func<bool> Wait() => predicate;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The engine's part: the objects of the loaded scenes, the frame loop and scene loading.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static string pendingScene;
        private static int frame;
        private static bool inEndOfFrame;
        private static float fixedTime;

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy).ToList();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Starts the game afresh, as a new launch: every object goes, time restarts, the scene loads.</summary>
        public static void Launch(string scene)
        {
            foreach (GameObject o in objects.ToList()) DestroyNow(o);
            coroutines.Clear();
            Physics.Reset();
            Time.time = Time.realtimeSinceStartup = fixedTime = 0;
            Time.timeScale = 1;
            Input.Release();
            pendingScene = scene;
            LoadPending();
        }

        /// <summary>Marks a hierarchy as a prefab: it takes no part in the frame loop and is only cloned.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
            }
            prefab.active = true;
            return prefab;
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            pendingScene = name;
        }

        private static void LoadPending()
        {
            if (pendingScene == null) return;
            foreach (GameObject o in objects.Where(o => !o.transform.root.gameObject.kept).ToList()) DestroyNow(o);
            string name = pendingScene;
            pendingScene = null;
            scenes[name]();
        }

        /// <summary>One frame of the given real time.</summary>
        public static void Frame(float realDelta = 1 / 60f)
        {
            LoadPending();
            frame++;
            Time.unscaledDeltaTime = realDelta;
            float delta = Time.deltaTime = realDelta * Time.timeScale;
            Time.realtimeSinceStartup += realDelta;
            Time.time += delta;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            fixedTime += delta;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = delta;
            SendAll("Update");
            Tick(false);
            SendAll("LateUpdate");
            GUI.labels.Clear();
            // OnGUI runs once per frame here, while Unity calls it several times per frame, once
            // for each GUI event.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
            {
                GUI.owner = b.name;
                Send(b, "OnGUI");
            }
            inEndOfFrame = true;
            Tick(true);
            inEndOfFrame = false;
            Renderer.CheckVisibility();
            foreach (Object o in destroyQueue.ToList())
            {
                destroyQueue.Remove(o);
                if (o is GameObject g) DestroyNow(g);
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.go.components.Remove(c);
                }
            }
            Input.down = false;
            LoadPending();
        }

        private static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)) Send(b, message);
        }

        /// <summary>Calls a message method by name, private or public, as Unity does; errors are logged and play goes on.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                m = messages[key] = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (m == null) return;
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject o, string message, object arg)
        {
            foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }

        private static void Report(Exception e) =>
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

        internal static void Awaken(GameObject o)
        {
            foreach (MonoBehaviour b in o.GetComponentsInChildren<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        private static void DestroyNow(GameObject o)
        {
            foreach (Transform child in o.transform.children.ToList()) DestroyNow(child.gameObject);
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            o.transform.parentTransform?.children.Remove(o.transform);
            objects.Remove(o);
        }

        internal static Coroutine Run(Coroutine c)
        {
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e);
                return;
            }
            object y = c.routine.Current;
            c.after = frame + 1;
            c.atEnd = y is WaitForEndOfFrame;
            if (c.atEnd && !inEndOfFrame) c.after = frame;
            // A yielded value that is not a YieldInstruction, such as a nested IEnumerator, gets
            // no wait and resumes on the next frame. Unity would run a yielded IEnumerator as a
            // nested coroutine and resume only after it ends.
            c.wait = (y as YieldInstruction)?.Wait();
        }

        private static void Tick(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                c.done |= c.owner.destroyed || !c.owner.gameObject.activeInHierarchy;
                if (c.done || c.atEnd != endOfFrame || frame < c.after || (c.wait != null && !c.wait())) continue;
                Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Clones a prefab's hierarchy and its components' public fields; a field that points into
        /// the cloned hierarchy points to the clone.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                // Only public instance fields are copied. Unity's Instantiate also copies private
                // fields marked SerializeField; here those keep what the parameterless constructor
                // set.
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).on = b.on;
            }
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.SetActive(original.active);
            return clone;
        }

        private static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = false };
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Skip(1))
            {
                map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.active = child.gameObject.active;
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            // An array is copied only if one of its elements points into the cloned hierarchy.
            // Otherwise the clone shares the original's array instance, where Unity gives the
            // clone its own array. A List of references is not remapped at all and keeps pointing
            // at the original objects.
            if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
                return copy;
            }
            return value;
        }
    }
}
