// A stand-in for the Unity engine, written for the scripts in src/: objects, their components and
// Instantiate and Destroy.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Copies the object with its components (fields copied) and children into the scene. A
        /// prefab is an object kept out of the scene until it is instantiated.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored in this stub, unlike Unity, which gives the copy
            // that rotation.
            GameObject copy = Copy(original, null);
            copy.name += "(Clone)";
            copy.transform.position = position;
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null) copy.transform.SetParent(parent);
            foreach (Component component in original.components)
                copy.Add((Component)component.MemberwiseClone());
            Engine.objects.Add(copy);
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        // The object and its children leave the scene at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Transform
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        public GameObject gameObject { get; internal set; }
        internal readonly List<Transform> children = new List<Transform>();

        // The parent's position plus localPosition.
        public Vector3 position
        {
            // This stub only adds the positions. Unity's world position also takes in the parents'
            // scale and rotation.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            // In this stub the old parent keeps this transform in its children, and a null parent
            // throws, unlike Unity, which detaches the transform to the root.
            parent = newParent;
            newParent.children.Add(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    // A box of the object's position and localScale.
    public class Collider2D : Component
    {
        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 size = transform.localScale, otherSize = other.transform.localScale;
            return System.Math.Abs(a.x - b.x) * 2 < size.x + otherSize.x
                && System.Math.Abs(a.y - b.y) * 2 < size.y + otherSize.y;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
