// Stand-in for the Unity engine (not Unity's code): hierarchy and placement; a parent's position, rotation and scale carry over to its children.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Quaternion localRotationField = Quaternion.identity;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Quaternion localRotation
        {
            get { return localRotationField; }
            set { localRotationField = value.x == 0f && value.y == 0f && value.z == 0f && value.w == 0f ? Quaternion.identity : value; }
        }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.position + parentField.rotation * Scaled(parentField.lossyScale, localPosition, false); }
            set { localPosition = parentField == null ? value : Scaled(parentField.lossyScale, Quaternion.Inverse(parentField.rotation) * (value - parentField.position), true); }
        }
        public Vector3 lossyScale { get { return parentField == null ? localScale : Scaled(parentField.lossyScale, localScale, false); } }

        /// <summary>v multiplied (or divided, where the scale isn't 0) by the scale, axis by axis.</summary>
        static Vector3 Scaled(Vector3 scale, Vector3 v, bool divide)
        {
            if (!divide) return new Vector3(scale.x * v.x, scale.y * v.y, scale.z * v.z);
            return new Vector3(scale.x == 0f ? v.x : v.x / scale.x, scale.y == 0f ? v.y : v.y / scale.y, scale.z == 0f ? v.z : v.z / scale.z);
        }
        public Quaternion rotation
        {
            get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        /// <summary>
        /// Unity also has forward and the Rotate and LookAt methods, which this stub lacks.
        /// </summary>
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) { position = world; rotation = worldRotation; }
            if (wasActive != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !wasActive);
        }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { if (parentField != null) SetSiblingIndex(parentField.children.Count - 1); }
        public void SetSiblingIndex(int index)
        {
            // Root transforms have no sibling order here, so this returns without moving anything
            // and GetSiblingIndex gives 0; Unity orders root objects within their scene.
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(System.Math.Min(index, parentField.children.Count), this);
        }
        public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }
    }
}
