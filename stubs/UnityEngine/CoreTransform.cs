// Engine stand-in: Transform and RectTransform. Position follows the parent by translation only;
// rotation and scale are each object's own.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 local;
        Quaternion rot = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition { get { return local; } set { local = value; } }
        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Quaternion rotation { get { return rot; } set { rot = value; } }
        public Quaternion localRotation { get { return rot; } set { rot = value; } }
        public Vector3 eulerAngles { get { return rot.eulerAngles; } set { rot = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
        public Vector3 forward { get { return rot * Vector3.forward; } }
        public Vector3 right { get { return rot * Vector3.right; } }
        public Vector3 up { get { return rot * Vector3.up; } }
        public Vector3 TransformDirection(Vector3 direction) { return rot * direction; }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rot) * direction; }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string childName)
        {
            // Only direct children are matched, by exact name; Unity's Transform.Find also reads a
            // name containing '/' as a path down the hierarchy.
            foreach (var c in children) if (c.name == childName) return c;
            return null;
        }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(newParent, parentTransform)) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else World.roots.Remove(go);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (go.inWorld) World.roots.Add(go);
            if (worldPositionStays) position = world;
            World.ActivationChanged(go, was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }
}
