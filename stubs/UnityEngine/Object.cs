// A stand-in for the Unity engine: the object model. Objects live in the Host's world; the Host runs
// their messages and coroutines frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => o is null || o.destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject clone = Copy(original as GameObject ?? (original as Component).gameObject, out var map);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return (T)map[original];
        }

        // A copy of an asset, with its saved fields.
        public static T Instantiate<T>(T original) where T : ScriptableObject => (T)original.MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject clone = Copy(original, out _);
            clone.transform.SetParent(parent);
            return clone;
        }

        public static void Destroy(Object obj) => Host.doomed.Add(obj);

        public static T FindObjectOfType<T>() where T : Object => Host.Live<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live<T>().ToArray();

        // Copies what the editor would save; references into the copied hierarchy point at the copies.
        static GameObject Copy(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, map);
            foreach (var (from, to) in map)
            {
                if (from is Component component)
                {
                    CopyFields(component, (Component)to, map);
                }
            }
            clone.name = original.name + "(Clone)";
            // Every clone is made active even when its original is inactive, unlike Unity, where a
            // clone keeps the original's active state.
            clone.activeSelf = true;
            return clone;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            Type[] transform = original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes;
            var clone = new GameObject(original.name, transform) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original.components.Skip(1))
            {
                map[component] = clone.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(clone.transform);
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        object value = field.GetValue(from);
                        // Arrays and lists end up shared with the original by reference, unlike
                        // Unity, which copies serialized arrays and lists.
                        field.SetValue(to, value is Object obj && map.TryGetValue(obj, out Object copy) ? copy : value);
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type type in components.Where(type => type != typeof(RectTransform)))
            {
                AddComponent(type);
            }
            Host.objects.Add(this);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type, true));

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Any tag string is accepted, and an unknown one gives null, unlike Unity, which throws
        /// for a tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Itself and all active descendants.
        public T[] GetComponentsInChildren<T>() => Tree(transform).SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

        static IEnumerable<Transform> Tree(Transform root) =>
            new[] { root }.Concat(root.children.Where(c => c.gameObject.activeSelf).SelectMany(Tree));
    }

    public class Transform : Component
    {
        internal Vector3 localPosition = Vector3.zero;
        internal Quaternion localRotation = Quaternion.identity;
        /// <summary>
        /// Scale is only stored: position and rotation ignore it, unlike Unity, where a parent's
        /// scale also scales its children's offsets.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        // Setting parent keeps the world pose; SetParent keeps the local one.
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParent(Transform value)
        {
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * Vector3.forward;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : rotation * translation;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public class RectTransform : Transform
    {
    }

    public enum Space
    {
        World,
        Self
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Host.Call(this, methodName));
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
