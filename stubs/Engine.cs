// Stand-in for the Unity player loop (namespace UnityEngine.PlayerLoop): the host calls Engine.Step, Engine.Reset
// and Engine.Set play Unity's part for tests and the example. It runs the scripts' messages, coroutines, invokes,
// the Rigidbody2D moves, destroys and scene loads in Unity's frame order. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.PlayerLoop
{
    public static class Engine
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const double Epsilon = 1e-6;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double due, float repeat)> invokes = new List<(MonoBehaviour, string, double, float)>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static string sceneName = "", pendingScene;
        internal static int frame;
        internal static double time, unscaledTime;

        /// <summary>Runs frames of 0.02 s in Unity's order.</summary>
        public static void Step(int frames = 1)
        {
            for (int n = 0; n < frames; n++)
            {
                LoadPendingScene();
                frame++;
                time += Time.deltaTime;
                unscaledTime += 0.02;
                Input.BeginFrame();
                foreach (var script in Scripts(false))
                {
                    if (!script.started && Runs(script))
                    {
                        script.started = true;
                        Call(script, "Start", null);
                    }
                }
                // Each Step is one frame with exactly one FixedUpdate and one body move of
                // Time.deltaTime, and unscaledTime grows by a fixed 0.02. Unity runs FixedUpdate
                // zero or more times per frame from the elapsed time and advances unscaled time by
                // the real clock.
                if (Time.timeScale > 0)
                {
                    Send("FixedUpdate");
                    foreach (var body in Active().SelectMany(o => o.components.OfType<Rigidbody2D>()).ToArray())
                    {
                        body.Simulate(Time.deltaTime);
                    }
                    Resume(wait => wait is WaitForFixedUpdate);
                }
                Send("Update");
                RunInvokes();
                Resume(wait => wait == null || wait is WaitForSeconds || wait is WaitUntil);
                Send("LateUpdate");
                Resume(wait => wait is WaitForEndOfFrame);
                Input.EndFrame();
                DestroyPending();
                LoadPendingScene();
            }
        }

        /// <summary>No objects, no scene loaded, time 0, timeScale 1, no keys held, PlayerPrefs empty, no sceneLoaded handlers.</summary>
        public static void Reset()
        {
            DestroyAll();
            sceneName = "";
            pendingScene = null;
            frame = 0;
            time = unscaledTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.Clear();
            SceneManager.ClearHandlers();
            Application.ClearHandlers();
        }

        /// <summary>Sets a field by name, private ones too, as the Inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Members);
                if (info == null) continue;
                info.SetValue(target, value is IConvertible && info.FieldType.IsPrimitive ? Convert.ChangeType(value, info.FieldType) : value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToArray();

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            }
            return list;
        }

        private static MonoBehaviour[] Scripts(bool started) =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => !started || s.started).ToArray();

        private static bool Runs(MonoBehaviour script) => !script.destroyed && script.enabled && script.gameObject.activeInHierarchy;

        private static void Send(string message)
        {
            foreach (var script in Scripts(true))
            {
                if (Runs(script)) Call(script, message, null);
            }
        }

        /// <summary>Calls a method found by name on the class or a base class, private or public.</summary>
        internal static object Call(MonoBehaviour target, string name, object argument)
        {
            var method = Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Makes a component or ScriptableObject, also without a parameterless constructor, and leaves its
        /// serialized fields as Unity's serializer does: lists empty, strings "", events ready.</summary>
        internal static object Create(Type type)
        {
            var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length).First();
            var made = constructor.Invoke(constructor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
            for (var t = type; t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (var field in t.GetFields(Members))
                {
                    // Only strings, generic lists and events are filled here. Arrays and fields of
                    // serializable classes stay null, whereas Unity's serializer gives them an
                    // empty array or a new instance.
                    bool serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute))) || field.IsDefined(typeof(SerializeField));
                    if (!serialized || field.GetValue(made) != null) continue;
                    if (field.FieldType == typeof(string)) field.SetValue(made, "");
                    else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>)
                        || typeof(UnityEventBase).IsAssignableFrom(field.FieldType)) field.SetValue(made, Activator.CreateInstance(field.FieldType));
                }
            }
            return made;
        }

        internal static Component AddComponent(GameObject target, Type type)
        {
            var component = (Component)Create(type);
            component.gameObject = target;
            if (component is Transform transform)
            {
                // A RectTransform takes the place of its object's transform.
                var old = target.transform;
                transform.localPosition = old.localPosition;
                transform.localScale = old.localScale;
                transform.SetParent(old.parent);
                old.SetParent(null);
                foreach (var child in old.children.ToArray()) child.SetParent(transform);
                target.components[target.components.IndexOf(old)] = transform;
                target.transform = transform;
                return component;
            }
            target.components.Add(component);
            if (target.activeInHierarchy) Activate(component);
            return component;
        }

        private static void Activate(Component component)
        {
            if (component is not MonoBehaviour script) return;
            if (!script.awoken)
            {
                script.awoken = true;
                Call(script, "Awake", null);
            }
            if (script.enabled && script.gameObject.activeInHierarchy) Call(script, "OnEnable", null);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour script && script.awoken && script.gameObject.activeInHierarchy)
            {
                Call(script, script.enabled ? "OnEnable" : "OnDisable", null);
            }
        }

        internal static void SetActive(GameObject target, bool value)
        {
            if (target.activeSelf == value) return;
            var subtree = Subtree(target);
            var before = subtree.Select(o => o.activeInHierarchy).ToArray();
            target.activeSelf = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                if (before[i] == subtree[i].activeInHierarchy) continue;
                foreach (var component in subtree[i].components.ToArray())
                {
                    if (value && subtree[i].activeInHierarchy) Activate(component);
                    else if (!value && component is MonoBehaviour script)
                    {
                        // Deactivating an object stops its coroutines.
                        StopCoroutines(script);
                        if (script.awoken && script.enabled) Call(script, "OnDisable", null);
                    }
                }
            }
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, parent, map);
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform))
            {
                for (var t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    // Every instance field is copied here, including private fields that are not
                    // serialized. Unity's Instantiate carries over serialized fields only.
                    foreach (var field in t.GetFields(Members))
                    {
                        object value = field.GetValue(pair.Key);
                        if (value is UnityEventBase)
                            value = Activator.CreateInstance(value.GetType()); // listeners added at run time stay behind
                        else if (value is IList list && value.GetType().IsGenericType)
                        {
                            var copied = (IList)Activator.CreateInstance(value.GetType());
                            foreach (var item in list) copied.Add(item is Object o && map.TryGetValue(o, out var mapped) ? mapped : item);
                            value = copied;
                        }
                        else if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
                        field.SetValue(pair.Value, value);
                    }
                }
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
            }
            SetActive(copy, original.activeSelf);
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject { name = original.name, tag = original.tag, layer = original.layer, activeSelf = false };
            map[original] = copy;
            foreach (var component in original.components)
            {
                map[component] = component is Transform ? AddComponent(copy, component.GetType()) : Attach(copy, component.GetType());
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            if (copy.transform is RectTransform rect) rect.sizeDelta = ((RectTransform)original.transform).sizeDelta;
            copy.transform.SetParent(parent);
            foreach (var child in original.transform.children.ToArray())
            {
                Copy(child.gameObject, copy.transform, map).activeSelf = child.gameObject.activeSelf;
            }
            return copy;
        }

        private static Component Attach(GameObject target, Type type)
        {
            var component = (Component)Create(type);
            component.gameObject = target;
            target.components.Add(component);
            return component;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null) toDestroy.Add(obj);
        }

        /// <summary>
        /// Destroyed objects and components are only flagged and removed; no OnDisable or OnDestroy
        /// is sent, while Unity sends both to awake scripts. DestroyAll on a scene load behaves the
        /// same way.
        /// </summary>
        private static void DestroyPending()
        {
            foreach (var obj in toDestroy.ToArray())
            {
                if (obj is GameObject gameObject)
                {
                    gameObject.transform.SetParent(null);
                    foreach (var o in Subtree(gameObject)) MarkDestroyed(o);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
                else obj.destroyed = true;
            }
            toDestroy.Clear();
            objects.RemoveAll(o => o.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (var component in gameObject.components) component.destroyed = true;
        }

        private static void DestroyAll()
        {
            foreach (var o in objects) MarkDestroyed(o);
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
        }

        private static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            // Every object goes, then the host builds the new scene in its sceneLoaded handler.
            DestroyAll();
            sceneName = pendingScene;
            pendingScene = null;
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name = null)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name = null)
        {
            foreach (var coroutine in routines.Where(r => r.owner == (object)owner && (name == null || r.name == name))) coroutine.stopped = true;
            routines.RemoveAll(r => r.stopped);
        }

        private static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more || coroutine.stopped)
            {
                coroutine.stopped = true;
                routines.Remove(coroutine);
                return;
            }
            coroutine.wait = coroutine.routine.Current;
            coroutine.yieldFrame = frame;
            if (coroutine.wait is WaitForSeconds seconds) coroutine.until = time + seconds.seconds;
        }

        // A yield resumes no earlier than the next frame.
        private static void Resume(Func<object, bool> kind)
        {
            foreach (var coroutine in routines.ToArray())
            {
                if (coroutine.stopped || coroutine.yieldFrame >= frame || !kind(coroutine.wait)) continue;
                // Only the wait kinds listed in Step are resumed, so a yielded nested coroutine or
                // IEnumerator never resumes here. Unity resumes the caller after the nested
                // routine ends.
                bool ready = coroutine.wait switch
                {
                    WaitForSeconds => time >= coroutine.until - Epsilon,
                    WaitUntil until => until.predicate(),
                    _ => true,
                };
                if (ready) Advance(coroutine);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add((owner, method, time + delay, repeat));
        }

        // Due calls run by scaled time, also while their object is inactive.
        private static void RunInvokes()
        {
            foreach (var call in invokes.Where(i => i.due <= time + Epsilon).OrderBy(i => i.due).ToArray())
            {
                invokes.Remove(call);
                if (call.repeat >= 0) invokes.Add((call.owner, call.method, call.due + call.repeat, call.repeat));
                if (!call.owner.destroyed) Call(call.owner, call.method, null);
            }
        }
    }
}
