// Plain stand-in for the Unity engine written for this project: the frame loop and the placing of scripts (stand-in API, not Unity's).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does around the scripts: <see cref="Tick"/> runs one frame, <see cref="Place(Type)"/>
    /// puts a script into the scene as a scene would hold it, <see cref="Prefab(Type)"/> makes a template
    /// outside any scene, <see cref="ActiveTexts"/> reads what the screen would show.
    /// </summary>
    public static class EngineLoop
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxFixedSteps = 5;

        static float s_fixedAccumulator;
        static MonoBehaviour s_touched;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Scene names by build index; a scene loaded by a new name is added at the end.</summary>
        public static readonly List<string> BuildScenes = new List<string>();

        /// <summary>
        /// One frame: a pending scene load, Start for new scripts, FixedUpdate (and the trigger tests) at
        /// Time.fixedDeltaTime steps, Update, Invoke timers and coroutines, LateUpdate, coroutines waiting for
        /// the end of the frame, then the due destroys.
        /// </summary>
        public static void Tick(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            SceneManager.PerformPendingLoad();
            RunStarts();

            s_fixedAccumulator += Time.deltaTime;
            int steps = 0;
            while (s_fixedAccumulator >= Time.fixedDeltaTime && steps < MaxFixedSteps)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                Time.s_inFixedStep = true;
                try
                {
                    Run("FixedUpdate");
                    Physics.Step();
                }
                finally
                {
                    Time.s_inFixedStep = false;
                }
            }
            if (steps == MaxFixedSteps)
                s_fixedAccumulator = 0.0f;

            Run("Update");
            Scheduler.RunInvokes();
            Scheduler.RunCoroutines(false);
            Run("LateUpdate");
            Scheduler.RunCoroutines(true);
            Registry.FlushDestroys();
        }

        /// <summary>
        /// Drops everything the loop holds, as a fresh start of the program would: every object (of the
        /// scene, kept by DontDestroyOnLoad, or a template), coroutines, Invoke timers, pending destroys, a
        /// pending scene load and handed-in resources. Time goes on; sceneLoaded handlers stay.
        /// </summary>
        public static void Reset()
        {
            // An OnDestroy may make new objects (a singleton looked up again): they go as well.
            bool any = true;
            for (int pass = 0; pass < 10 && any; pass++)
            {
                any = false;
                foreach (var go in Registry.LiveGameObjects())
                {
                    if (go.m_transform.m_parent == null)
                    {
                        Registry.DestroyNow(go);
                        any = true;
                    }
                }
            }
            Registry.Clear();
            Scheduler.Clear();
            Resources.Clear();
            SceneManager.Clear();
            QuitRequested = false;
            s_fixedAccumulator = 0.0f;
            s_touched = null;
            Input.Hold();
        }

        /// <summary>Runs frames of <paramref name="deltaTime"/> until <paramref name="seconds"/> of game time pass.</summary>
        public static void Run(float seconds, float deltaTime)
        {
            for (float t = 0.0f; t < seconds && !QuitRequested; t += deltaTime)
                Tick(deltaTime);
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_enableCalled && mb.m_gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var mb in Registry.LiveScripts())
                {
                    if (mb.m_started || !Runnable(mb))
                        continue;
                    mb.m_started = true;
                    any = true;
                    Lifecycle.Call(mb, "Start");
                }
                if (!any)
                    return;
            }
        }

        static void Run(string method)
        {
            foreach (var mb in Registry.LiveScripts())
            {
                if (mb.m_started && Runnable(mb))
                    Lifecycle.Call(mb, method);
            }
        }

        internal static void LevelWasLoaded(int buildIndex)
        {
            foreach (var mb in Registry.LiveScripts())
            {
                if (!mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
                    Lifecycle.Call(mb, "OnLevelWasLoaded", typeof(int), buildIndex);
            }
        }

        // ---- placing scripts ----

        /// <summary>
        /// A new root object named after the script, in the current scene, holding the script; its null
        /// serialized fields of engine types are filled with blank children. Awake and OnEnable run now.
        /// </summary>
        public static Component Place(Type scriptType)
        {
            var c = Prefab(scriptType);
            return c == null ? null : Activate(c);
        }

        /// <summary>
        /// Puts a template made by Prefab into the current scene, as a scene would hold it once its
        /// fields are set: Awake and OnEnable run now.
        /// </summary>
        public static T Activate<T>(T script) where T : Component
        {
            script.m_gameObject.m_template = false;
            Lifecycle.Sync(script.m_gameObject);
            return script;
        }

        public static T Place<T>() where T : Component
        {
            return (T)Place(typeof(T));
        }

        /// <summary>The same as Place, but an inactive template outside any scene, for Instantiate.</summary>
        public static Component Prefab(Type scriptType)
        {
            var go = new GameObject(scriptType.Name, true, true);
            var c = Registry.AddComponent(go, scriptType, false);
            if (c == null)
                return null;
            UIDefaults.Build(c);
            Fill(c);
            return c;
        }

        public static T Prefab<T>() where T : Component
        {
            return (T)Prefab(typeof(T));
        }

        /// <summary>
        /// Fills the script's null serialized fields as a scene would hold them: engine objects
        /// (GameObject, Transform, RectTransform, engine components) with a blank child named after the
        /// field, UnityEvents with an empty event, arrays and lists with empty ones, strings with "".
        /// Fields typed with the project's own scripts stay null.
        /// </summary>
        public static void Fill(Component script)
        {
            FillFields(script, script.transform);
        }

        // Without a parent no children are made: engine object fields stay null, as in a new ScriptableObject.
        internal static void FillFields(Object target, Transform parent)
        {
            for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(target) is object && !IsNullObject(f.GetValue(target)))
                        continue;
                    var v = Blank(f.FieldType, f.Name, parent, 0);
                    if (v != null)
                        f.SetValue(target, v);
                }
            }
        }

        static bool IsNullObject(object v)
        {
            var o = v as Object;
            return o != null && o.m_destroyed;
        }

        static object Blank(Type t, string name, Transform parent, int depth)
        {
            if (t == typeof(string))
                return string.Empty;
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(t);
            if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)
                return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t) && parent == null)
                return null;
            if (t == typeof(GameObject))
                return Child(name, parent).m_gameObject;
            if (t == typeof(Transform) || t == typeof(RectTransform))
                return Child(name, parent);
            if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract
                && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour))
            {
                var child = Child(name, parent);
                var c = Registry.AddComponent(child.m_gameObject, t, false);
                UIDefaults.Build(c);
                return c;
            }
            if (depth < 3 && !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly
                && Cloner.IsSerializableType(t, 0) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var obj = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(f.FieldType))
                        continue;
                    var v = Blank(f.FieldType, f.Name, parent, depth + 1);
                    if (v != null)
                        f.SetValue(obj, v);
                }
                return obj;
            }
            return null;
        }

        internal static Transform Child(string name, Transform parent)
        {
            var go = new GameObject(name, true, false);
            go.m_transform.AttachTo(parent, false);
            return go.m_transform;
        }

        // ---- what a player or the data would hand in ----

        /// <summary>The key counts as pressed (Input.GetKeyDown) during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>
        /// Two fingers on the screen during the next frame, moved apart by the spread since the frame
        /// before (together when it is negative), as a pinch.
        /// </summary>
        public static void Pinch(float spread)
        {
            var delta = new Vector2(spread / 2.0f, 0.0f);
            PutFingers(new Touch { fingerId = 0, position = new Vector2(100.0f, 100.0f) - delta, deltaPosition = -delta, phase = TouchPhase.Moved },
                new Touch { fingerId = 1, position = new Vector2(200.0f, 100.0f) + delta, deltaPosition = delta, phase = TouchPhase.Moved });
        }

        /// <summary>
        /// One finger on the screen during the next frame, moved by (x, y) since the frame before, as a drag.
        /// </summary>
        public static void Drag(float x, float y)
        {
            var delta = new Vector2(x, y);
            PutFingers(new Touch { fingerId = 0, position = new Vector2(100.0f, 100.0f) + delta, deltaPosition = delta, phase = TouchPhase.Moved });
        }

        // With no layout to tell what lies under the fingers, they enter every active script that takes
        // the pointer's entering (as a panel over the whole screen would), then touch the screen.
        static void PutFingers(params Touch[] touches)
        {
            foreach (var handler in Registry.FindLive(typeof(IPointerEnterHandler)))
                ((IPointerEnterHandler)handler).OnPointerEnter(new PointerEventData());
            Input.Touch(touches);
        }

        /// <summary>
        /// A finger put on the screen at the point (pixels from the bottom left) and held there on the next
        /// frames, until Lift; as the engine's event system does, the topmost active UI element under it
        /// that takes pointer presses gets OnPointerDown.
        /// </summary>
        public static void Touch(float x, float y)
        {
            var position = new Vector2(x, y);
            Input.Hold(new Touch { position = position, phase = TouchPhase.Stationary });
            s_touched = null;
            foreach (var go in ActiveObjects())
            {
                var rect = go.m_transform as RectTransform;
                if (rect == null || !rect.rect.Contains(rect.InverseTransformPoint(position)))
                    continue;
                foreach (var c in go.m_components)
                {
                    if (c is EventSystems.IPointerDownHandler && ((MonoBehaviour)c).enabled)
                        s_touched = (MonoBehaviour)c;
                }
            }
            if (s_touched != null)
                Lifecycle.Call(s_touched, "OnPointerDown", typeof(EventSystems.PointerEventData), new EventSystems.PointerEventData { position = position });
        }

        /// <summary>The held finger leaves the screen: the element that it went down on gets OnPointerUp.</summary>
        public static void Lift()
        {
            Input.Hold();
            if (s_touched != null && s_touched.IsAlive)
                Lifecycle.Call(s_touched, "OnPointerUp", typeof(EventSystems.PointerEventData), new EventSystems.PointerEventData());
            s_touched = null;
        }

        /// <summary>
        /// Resources.Load(path) gives this asset (a template GameObject gives its component when one is
        /// asked for), before any file under the Resources folder.
        /// </summary>
        public static void AddResource(string path, Object asset)
        {
            Resources.Add(path, asset);
        }

        // ---- reading the screen ----

        /// <summary>
        /// The non-empty text of every active and enabled Text that is not fully transparent (and of an
        /// InputField that has no Text showing it) in hierarchy order: root objects in creation order,
        /// children in sibling order.
        /// </summary>
        public static List<string> ActiveTexts()
        {
            var list = new List<string>();
            foreach (var go in ActiveObjects())
            {
                foreach (var c in go.m_components)
                {
                    var text = c as Text;
                    var input = c as InputField;
                    if (text != null && text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text))
                        list.Add(text.text);
                    else if (input != null && input.enabled && input.textComponent == null && !string.IsNullOrEmpty(input.text))
                        list.Add(input.text);
                }
            }
            return list;
        }

        // Every active object in hierarchy order: root objects in creation order, children in sibling order.
        static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (var go in Registry.LiveGameObjects())
            {
                if (go.m_transform.m_parent != null || !go.activeInHierarchy)
                    continue;
                foreach (var t in go.m_transform.AllInHierarchy())
                {
                    if (t.m_gameObject.activeInHierarchy)
                        yield return t.m_gameObject;
                }
            }
        }
    }
}
