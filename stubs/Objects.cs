// Stand-in for the game engine's scripting API (not the engine itself): objects, components,
// transforms and cloning, with only the members that the scripts in src/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// Clones the object with its children and components. Public and [SerializeField] fields
        /// are copied; private ones keep their initial values. References to the original or to
        /// its parts point to the clone's parts, and each clone gets its own lists.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = Copy(original, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    foreach (FieldInfo field in SerializedFields(from.GetType()))
                    {
                        field.SetValue(pair.Value, Serialized(field.FieldType, field.GetValue(from), map));
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.parent = parent;
            clone.transform.position = position;
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag };
            clone.SetActive(original.activeSelf);
            clone.transform.position = original.transform.position;
            clone.transform.localScale = original.transform.localScale;
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component component in original.components)
            {
                var copy = (Component)Activator.CreateInstance(component.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.parent = clone.transform;
            }
            return clone;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>
        /// A value as the serializer hands it on: strings are never null, lists are new and never
        /// null, and references into the cloned object are swapped for the clone's.
        /// </summary>
        internal static object Serialized(Type type, object value, Dictionary<object, object> map)
        {
            if (type == typeof(string))
            {
                return value ?? "";
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IEnumerable)value ?? list)
                {
                    list.Add(Serialized(type.GetGenericArguments()[0], item, map));
                }
                return list;
            }
            return value != null && map.TryGetValue(value, out object clone) ? clone : value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Adds a component with the serializer's defaults, as the editor does: "" strings and
        /// empty lists.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (FieldInfo field in SerializedFields(typeof(T)))
            {
                field.SetValue(component, Serialized(field.FieldType, field.GetValue(component), new Dictionary<object, object>()));
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Keeps the world position; a parent that moves takes its children along.
    /// </summary>
    public class Transform : Component
    {
        Vector3 worldPosition;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;
        internal long movedAt;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Shift(value.x - worldPosition.x, value.y - worldPosition.y, value.z - worldPosition.z);
                movedAt = ++Engine.moves;
            }
        }

        void Shift(float x, float y, float z)
        {
            worldPosition = new Vector3(worldPosition.x + x, worldPosition.y + y, worldPosition.z + z);
            foreach (Transform child in children)
            {
                child.Shift(x, y, z);
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public void SetParent(Transform value)
        {
            parent = value;
        }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            angle += z;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
