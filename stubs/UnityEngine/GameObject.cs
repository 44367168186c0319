// Stand-in for the Unity engine (not Unity's code): GameObject with components, activation and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool persistent;
        internal bool asset;
        Transform transformField;

        /// <summary>
        /// Any string is accepted as a tag here, while in Unity assigning a tag that is not defined
        /// in the project's tag list throws a UnityException.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool schedule)
        {
            this.name = name;
            transformField = new Transform();
            Attach(transformField);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy); }
        }
        internal bool InScene { get { return !destroyed && !transformField.root.gameObject.asset; } }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            Transform old = transformField;
            t.gameObject = this;
            components[components.IndexOf(old)] = t;
            transformField = t;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            if (old.parent != null) { int i = old.parent.children.IndexOf(old); old.parent.children[i] = t; t.parentField = old.parent; }
            foreach (Transform child in old.children) { child.parentField = t; t.children.Add(child); }
            old.destroyed = true;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transformField.children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }

        internal List<Component> AllComponents()
        {
            return SelfAndDescendants().SelectMany(g => g.components).ToList();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                ReplaceTransform(new RectTransform());
                return transformField;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Schedule(new List<Component> { c });
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        /// <summary>
        /// This walks every ancestor whether it is active or not, while Unity's
        /// GetComponentInParent without includeInactive returns only components on active
        /// GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && Engine.Call(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneGameObjects())
            {
                if (go.name != path[0] || !go.activeInHierarchy) continue;
                if (path.Length == 1) return go;
                Transform t = go.transform.Find(string.Join("/", path.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// A tag that is not defined just matches nothing and gives an empty array here, unlike
        /// Unity, which throws a UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneGameObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}
