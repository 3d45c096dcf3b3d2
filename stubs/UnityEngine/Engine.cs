// Stand-in for Unity (UnityEngine): the player loop. Not a Unity class: these are the entry points the
// start uses to register scene builders and prefabs, load a scene and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Only these five messages are sent. Unity also sends others, such as OnEnable, OnDisable,
        /// OnDestroy and FixedUpdate, which never run in this stub.
        /// </summary>
        private static readonly string[] messageNames = { "Awake", "Start", "Update", "LateUpdate", "OnGUI" };
        private const int AwakeMessage = 0, StartMessage = 1, UpdateMessage = 2, LateUpdateMessage = 3, OnGUIMessage = 4;

        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<Type, MethodInfo[]> messageMethods = new Dictionary<Type, MethodInfo[]>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        private static List<GameObject> scene = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static bool building;
        internal static bool definingPrefab;
        internal static string loadedLevel = "";
        internal static string pendingLevel;

        // Game time of one frame, in seconds: 60 frames a second.
        private const float FrameTime = 1f / 60f;

        /// <summary>Exceptions thrown by the game's message methods; like Unity, the engine prints them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>The objects of the loaded scene, in scene order.</summary>
        public static IList<GameObject> Objects { get { return scene.AsReadOnly(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds a prefab (its objects stay out of the scene and are not awoken) under a Resources path.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            definingPrefab = true;
            try
            {
                GameObject prefab = build();
                Visit(prefab, ApplySerializerDefaults);
                prefabs[path] = prefab;
            }
            finally
            {
                definingPrefab = false;
            }
        }

        /// <summary>Replaces the scene at once; the game's own Application.LoadLevel waits for the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject old in scene.ToArray()) MarkDestroyed(old);
            scene = new List<GameObject>();
            loadedLevel = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            GameObject[] built = scene.ToArray();
            foreach (GameObject go in built) go.components.ForEach(ApplySerializerDefaults);
            foreach (GameObject go in built) AwakeObject(go);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Seed(int seed) { Random.generator = new System.Random(seed); }

        /// <summary>Runs one frame: Start where due, then Update, LateUpdate and OnGUI, then destruction and a level load.</summary>
        public static void Frame()
        {
            // Every frame is exactly 1/60 s of game time, whereas Unity's Time.deltaTime is the
            // measured length of the last frame.
            Time.deltaTime = FrameTime;
            Input.BeginFrame();
            for (int i = 0; i < scene.Count; i++)
                foreach (MonoBehaviour behaviour in Behaviours(scene[i]))
                    if (!behaviour.started && behaviour.enabled && Runs(behaviour))
                    {
                        behaviour.started = true;
                        Send(behaviour, StartMessage);
                    }
            RunAll(UpdateMessage);
            RunAll(LateUpdateMessage);
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it once for each GUI event, so at least
            // once for layout and once for repaint.
            RunAll(OnGUIMessage);
            Input.EndFrame();
            foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
        }

        /// <summary>Ends the game as Unity quits: PlayerPrefs are written.</summary>
        public static void Quit() { PlayerPrefs.Save(); }

        private static void RunAll(int message)
        {
            foreach (GameObject go in scene.ToArray())
                foreach (MonoBehaviour behaviour in Behaviours(go))
                    if (behaviour.started && behaviour.enabled && Runs(behaviour))
                    {
                        if (message == OnGUIMessage) GUILayout.ResetLayout();
                        Send(behaviour, message);
                    }
        }

        private static bool Runs(Component component)
        {
            return !component.destroyed && component.owner.inScene && component.owner.activeInHierarchy;
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            foreach (Component component in go.components.ToArray())
                if (component is MonoBehaviour) yield return (MonoBehaviour)component;
        }

        private static void Send(MonoBehaviour behaviour, int message)
        {
            if (behaviour.messages == null)
            {
                MethodInfo[] methods = MessageMethods(behaviour.GetType());
                behaviour.messages = new Action[methods.Length];
                for (int i = 0; i < methods.Length; i++)
                    if (methods[i] != null)
                        behaviour.messages[i] = (Action)Delegate.CreateDelegate(typeof(Action), behaviour, methods[i]);
            }
            if (behaviour.messages[message] == null) return;
            try
            {
                behaviour.messages[message]();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Console.WriteLine("Exception in " + behaviour.GetType().Name + "." + messageNames[message] + ": " + e);
            }
        }

        // The most derived method of each message name, whatever its visibility.
        private static MethodInfo[] MessageMethods(Type type)
        {
            MethodInfo[] methods;
            if (messageMethods.TryGetValue(type, out methods)) return methods;
            methods = new MethodInfo[messageNames.Length];
            for (int i = 0; i < messageNames.Length; i++)
                for (Type t = type; methods[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    methods[i] = t.GetMethod(messageNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            messageMethods[type] = methods;
            return methods;
        }

        internal static void Add(GameObject go, bool inScene)
        {
            go.inScene = inScene;
            if (inScene) scene.Add(go);
        }

        internal static void Added(Component component)
        {
            if (!building && component.owner.inScene && component.owner.activeInHierarchy) AwakeComponent(component);
        }

        private static void AwakeComponent(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.awoken) return;
            behaviour.awoken = true;
            Send(behaviour, AwakeMessage);
        }

        private static void AwakeObject(GameObject go)
        {
            if (!go.inScene || !go.activeInHierarchy || go.destroyed) return;
            foreach (Component component in go.components.ToArray()) AwakeComponent(component);
            foreach (Transform child in go.transform.children.ToArray()) AwakeObject(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            go.activeSelf = value;
            if (!building) AwakeObject(go);
        }

        internal static GameObject Find(string name)
        {
            foreach (GameObject go in scene)
                if (go.name == name && !go.destroyed && go.activeInHierarchy) return go;
            return null;
        }

        internal static T FindComponent<T>() where T : Component
        {
            foreach (GameObject go in scene)
            {
                T component = go.activeInHierarchy ? go.GetComponent<T>() : null;
                if (component != null) return component;
            }
            return null;
        }

        private static void Visit(GameObject go, Action<Component> action)
        {
            foreach (Component component in go.components.ToArray()) action(component);
            foreach (Transform child in go.transform.children.ToArray()) Visit(child.gameObject, action);
        }

        internal static void Destroy(Object obj, bool now)
        {
            if (obj == null) return;
            if (now) DestroyNow(obj);
            else destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            Component component = obj as Component;
            if (component != null)
            {
                component.destroyed = true;
                component.owner.components.Remove(component);
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null || go.destroyed) return;
            go.transform.parent = null;
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            scene.Remove(go);
            foreach (Component component in go.components) component.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        // Object.Instantiate: new components (constructors run), public fields copied as Unity's serializer does,
        // references into the copied hierarchy pointed at the copies, then Awake.
        internal static Object Instantiate(Object original)
        {
            Component originalComponent = original as Component;
            GameObject source = originalComponent != null ? originalComponent.owner : (GameObject)original;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(source, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
                if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, copies);
            Visit(copy, ApplySerializerDefaults);
            AwakeObject(copy);
            return originalComponent != null ? copies[originalComponent] : copy;
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name, true);
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform) continue;
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                copies[component] = made;
            }
            foreach (Transform child in source.transform.children)
                Clone(child.gameObject, copies).transform.parent = copy.transform;
            return copy;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsNotSerialized) yield return field;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            Behaviour behaviour = from as Behaviour;
            if (behaviour != null) ((Behaviour)to).isEnabled = behaviour.isEnabled;
            // Only public fields that are not readonly are copied. Unity's Instantiate also copies
            // private fields marked SerializeField and the contents of serializable class fields,
            // which here keep whatever the constructor set.
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(from);
                if (type.IsValueType || type == typeof(string))
                    field.SetValue(to, value);
                else if (typeof(Object).IsAssignableFrom(type))
                    field.SetValue(to, Map(value, copies));
                else if (value is Array)
                {
                    Array array = (Array)((Array)value).Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Map(array.GetValue(i), copies), i);
                    field.SetValue(to, array);
                }
                else if (value is IList && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (object item in (IList)value) list.Add(Map(item, copies));
                    field.SetValue(to, list);
                }
            }
        }

        private static object Map(object value, Dictionary<Object, Object> copies)
        {
            Object copy;
            return value is Object && copies.TryGetValue((Object)value, out copy) ? copy : value;
        }

        // Unity's serializer leaves no public string, list or array null.
        private static void ApplySerializerDefaults(Component component)
        {
            // Unity also fills null fields of serializable class types with new instances; in this
            // stub they stay null.
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                if (field.GetValue(component) != null) continue;
                Type type = field.FieldType;
                if (type == typeof(string)) field.SetValue(component, "");
                else if (type.IsArray) field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) field.SetValue(component, Activator.CreateInstance(type));
            }
        }
    }
}
