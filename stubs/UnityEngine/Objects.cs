// Stands in for the Unity engine: objects, components, transforms and messages, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class SerializeFieldAttribute : Attribute { }
    public class HideInInspectorAttribute : Attribute { }
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>
    /// Anything in a scene; clones and destroys whole objects.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones the original's whole object with its children and components; references inside
        /// it point at the clone's parts, and the clone is awoken before it is returned.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = Clone(source, map);
            foreach (Component component in map.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(component, Remap(field.GetValue(component), map));
                    }
                }
            }
            clone.name = source.name + "(Clone)";
            clone.transform.parent = null;
            clone.transform.SetPositionAndRotation(position, rotation);
            Host.Awaken(clone.transform.GetComponentsInChildren<MonoBehaviour>());
            return (T)map[original];
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = (GameObject)original.MemberwiseClone();
            map[original] = clone;
            // Each component is copied with MemberwiseClone, so every field carries over, private
            // and unserialized ones too, whereas Unity copies only serialized fields and leaves
            // the rest at their defaults.
            clone.components = original.components.Select(c => (Component)(map[c] = (Component)c.MemberwiseClone())).ToList();
            Host.objects.Add(clone);
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, map);
            }
            return clone;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object original)
                return map.TryGetValue(original, out Object clone) ? clone : original;
            if (value is List<Transform> list)
                return list.Select(t => (Transform)Remap(t, map)).ToList();
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy[i] = (Object)Remap(copy[i], map);
                return copy;
            }
            return value;
        }

        /// <summary>
        /// Removes the object with its children at the end of the frame; its coroutines end with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Given a component, this removes its whole GameObject, unlike Unity, whose Destroy on
            // a component removes only that component.
            Host.destroyed.Add(obj as GameObject ?? ((Component)obj).gameObject);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public int layer;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// The first object in the running room with that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
            // active ones; a name with slashes is not read as a path here.
            return Host.objects.FirstOrDefault(o => o.name == name);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value != activeSelf)
                Host.Print(name + (value ? " shown" : " hidden"));
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // The behaviour is queued in Host.unawoken instead of being awoken within this call,
            // as Unity does when the object is active.
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Host.unawoken.Add(behaviour);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object's components and its children's, depth first in hierarchy order.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are included, unlike Unity's GetComponentsInChildren, which skips
            // them unless includeInactive is passed.
            return gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
        }

        public void SendMessage(string methodName)
        {
            if (!Host.Message(gameObject, methodName))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine at once up to its first yield; the player loop resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public enum Space { Self }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                SetPositionAndRotation(worldPosition, worldRotation);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}
