// Stand-in for the Unity engine's Object and GameObject (Unity is not on these machines).
// A destroyed object compares equal to null and is false as a bool, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        /// <summary>Destroyed at the end of the current frame, as in the engine.</summary>
        public static void Destroy(Object obj) { if (obj is not null) EngineLoop.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { obj?.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of whatever hierarchy the target is in, unlike Unity, where
            // DontDestroyOnLoad only works on root objects and warns about and skips a child.
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>Copies the hierarchy: objects, their state and shallow copies of their components.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)".
            var copy = new GameObject(original.name);
            copy.SetActive(false);
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                // MemberwiseClone leaves the clone sharing lists, arrays and references with the
                // original, including references to objects inside the copied hierarchy. Unity
                // copies serialized fields into new lists and points references inside the
                // hierarchy at the copies.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.Attach(clone);
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                Instantiate(original.transform.GetChild(i).gameObject, copy.transform);
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>Components of the type on active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        readonly Transform ownTransform;
        bool active = true;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            var transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            ownTransform = (Transform)Activator.CreateInstance(transformType);
            ownTransform.gameObject = this;
            this.components.Add(ownTransform);
            EngineLoop.objects.Add(this);
            foreach (var type in components.Where(c => !typeof(Transform).IsAssignableFrom(c)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public bool CompareTag(string value) { return tag == value; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) ActiveChanged(activeInHierarchy);
        }

        void ActiveChanged(bool nowActive)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (nowActive) behaviour.Activate();
                else if (behaviour.enabled) behaviour.Send("OnDisable");
            }
            foreach (var child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.ActiveChanged(nowActive);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            return Attach(component);
        }

        internal Component Attach(Component component)
        {
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
                if (activeInHierarchy) behaviour.Activate();
            }
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        /// <summary>
        /// Includes components on inactive children, unlike Unity, whose GetComponentsInChildren
        /// and GetComponentInChildren skip inactive objects unless includeInactive is passed.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>(components.OfType<T>());
            foreach (var child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>Calls the method on every MonoBehaviour of this object that has it; the host uses it for physics events.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) behaviour.Send(methodName, value);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var component in components.ToArray()) component.DestroyNow();
            transform.SetParent(null);
            EngineLoop.objects.Remove(this);
            destroyed = true;
        }
    }
}
