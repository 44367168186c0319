// Stand-in for the Unity engine (not Unity's code): base object with Unity's null rules, Instantiate, Destroy and Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.SceneObjects<T>().ToArray(); }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Engine.Schedule(copy.AllComponents());
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfField = source.activeSelf;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            if (st is RectTransform) { go.ReplaceTransform(new RectTransform()); t = go.transform; CopyFields(st, t, map); }
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in st.children.ToList())
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (type == typeof(Transform)) continue;
                    if (type.Assembly == engine ? !f.IsInitOnly : Serialized(f)) f.SetValue(to, Remap(f.GetValue(from), map, 0));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeFieldAttribute), false));
        }

        /// <summary>
        /// The stub UnityEvent keeps its listeners in a plain list field, so listeners added at
        /// runtime with AddListener are copied into the clone too, while Unity copies only
        /// persistent listeners set in the inspector.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            // A listener on a component of the copied object (an inspector-wired onClick) calls the copy's component.
            if (value is Delegate d && d.Target is Object target && map.TryGetValue(target, out Object mapped))
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            // A plain delegate field is copied as it is here, while Unity does not serialize
            // delegate fields, so its clone keeps their initial values.
            if (value == null || value is string || value.GetType().IsValueType || value is Delegate) return value;
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            // Nesting deeper than this is not copied, so the clone shares the original's object,
            // while Unity copies serialized nesting down to its depth limit of 10.
            if (depth > 4) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(Remap(item, map, depth + 1));
                return copy;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            // A value of any other kind, such as a Dictionary in a serialized field, is shared by
            // the original and the clone, while Unity does not serialize dictionaries, so its
            // clone keeps the field's initial value.
            return value;
        }
    }
}
