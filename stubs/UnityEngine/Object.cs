// Stand-in for the game engine's object model: Object (a destroyed object equals null),
// GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, ScriptableObject
// and the inspector attributes. Scenes, messages and the player loop are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object obj) => Engine.Keep(obj);

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            GameObject copy = Engine.Clone(go, parent, out var map);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : class => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : class =>
            Engine.ActiveObjects().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, kept;
        /// <summary>
        /// Any string can be stored here, and FindGameObjectsWithTag then just returns no match for
        /// an unknown tag; Unity throws when a tag that is not defined in the project is set or
        /// searched.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
            foreach (Type t in types) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.AwakeTree(this);
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault(c => !((Component)(object)c).destroyed);
        public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        /// <summary>
        /// Only an exact name is matched among the objects Engine.ActiveObjects gives, unlike
        /// Unity, where a name containing '/' is followed as a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.ActiveObjects().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        internal Component CloneRaw() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// This only constructs the instance, unlike Unity, which also calls Awake and OnEnable on
        /// the new ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        /// <summary>
        /// With worldPositionStays only position and rotation are kept and localScale is left as it
        /// was, so the world scale changes under a scaled parent; Unity also adjusts localScale to
        /// keep it.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            if (p != null) Engine.AwakeTree(gameObject);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            if (target != position) rotation = Quaternion.LookRotation(target - position, worldUp);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }

        public void Translate(Vector3 t, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? t : TransformDirection(t);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// The header text and range bounds are dropped, unlike Unity, whose HeaderAttribute and
    /// RangeAttribute keep them in public fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }
}
