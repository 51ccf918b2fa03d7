// Stand-in for UnityEngine.Transform: the parent/children tree and a plain position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        internal IEnumerable<Transform> Children => children.Where(c => !c.destroyed);

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => Children.Count();

        public Vector3 position
        {
            // The world position is the parent's position plus localPosition, ignoring parent
            // rotation and scale, unlike Unity, which applies the parent's full transform.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// Parent rotations are not combined here, unlike Unity, where rotation is the world
        /// rotation.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else gameObject.sceneRecord?.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                gameObject.sceneRecord = null;
            }
            else
            {
                gameObject.sceneRecord = Engine.ActiveSceneRecord;
                gameObject.sceneRecord?.roots.Add(gameObject);
            }
            if (worldPositionStays) position = world;
            if (!Engine.Suspended)
            {
                if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
                else if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
            }
        }

        public Transform GetChild(int index) => Children.ElementAt(index);

        public int GetSiblingIndex() => parentTransform == null
            ? gameObject.sceneRecord?.roots.IndexOf(gameObject) ?? 0
            : parentTransform.Children.ToList().IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            List<Transform> list = parentTransform?.children;
            // Root objects are left in place here, unlike Unity, which also reorders roots within
            // their scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current.Children.FirstOrDefault(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
    }
}
