// Stand-in for Unity (UnityEngine): objects, game objects and the components the game uses.
// Sound, particles and drawing are not rebuilt: those components keep their state only.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool inScene;

        public GameObject(string name) : this(name, !Engine.definingPrefab) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Add(this, inScene);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool active
        {
            get { return activeSelf; }
            set { Engine.SetActive(this, value); }
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.SetActiveRecursively(state);
            active = state;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
                if (component is T && !component.destroyed) return (T)component;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy) return null;
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public static GameObject Find(string name) { return Engine.Find(name); }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        /// <summary>
        /// A plain field, so moving a parent does not move its children here, unlike Unity, where a
        /// child's world position follows its parent.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        // Turns the object about an axis through its own position; the angle is in radians.
        public void RotateAround(Vector3 axis, float angle)
        {
            // Adds the axis times the angle in degrees to the Euler angles instead of composing a
            // real rotation, so it matches Unity only for turns about a single axis; the % 360
            // keeps negative angles negative, while Unity reads eulerAngles back between 0 and
            // 360.
            Vector3 turned = eulerAngles + axis * (angle * Mathf.Rad2Deg);
            eulerAngles = new Vector3(turned.x % 360f, turned.y % 360f, turned.z % 360f);
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal System.Action[] messages;

        public static void print(object message) { Debug.Log(message); }
    }

    // Orthographic, one world unit a pixel, centred on its transform.
    public sealed class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(position.x - centre.x + Screen.width / 2f, position.y - centre.y + Screen.height / 2f, position.z - centre.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(position.x - Screen.width / 2f + centre.x, position.y - Screen.height / 2f + centre.y, position.z + centre.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class MeshFilter : Component
    {
    }

    public sealed class Material : Object
    {
        public Vector2 mainTextureScale = Vector2.one;
    }

    // The legacy particle of Unity's old particle system: only named by the game.
    public struct Particle
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        internal readonly List<AudioClip> shots = new List<AudioClip>();

        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, unlike Unity, where
        /// it turns false once the clip has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// volumeScale is ignored; the clip is only added to shots.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { shots.Add(clip); }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// withChildren is ignored, and isPlaying stays true until Stop, whereas Unity's turns
        /// false once the system has finished.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing here, unlike Unity, which advances the particles by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren) { }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public sealed class Texture2D : Texture
    {
    }
}
