// Stand-in for the Unity engine (not Unity): objects, game objects, components and transforms,
// with only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destruction takes effect immediately in this stub: components leave the list and compare
        /// equal to null at once, whereas Unity's Destroy waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.DestroyObject(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.m_components.Remove(component);
                component.m_destroyed = true;
                Engine.StopInactive();
            }
            else if (!ReferenceEquals(obj, null))
            {
                obj.m_destroyed = true;
            }
        }

        /// <summary>
        /// A copy of the object with a copy of each of its components and their field values;
        /// references to the original object or its components point at the copy's.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            // Only the root object and its components are copied; children under its transform are
            // not cloned, unlike Unity, which copies the whole hierarchy.
            GameObject copy = new GameObject(original.name);
            copy.m_active = false;
            copy.transform.position = original.transform.position;
            Dictionary<object, object> map = new Dictionary<object, object> { { original, copy }, { original.transform, copy.transform } };
            List<Component> sources = original.m_components.Where(c => !(c is Transform)).ToList();
            foreach (Component source in sources)
            {
                Component component = (Component)Activator.CreateInstance(source.GetType());
                component.gameObject = copy;
                copy.m_components.Add(component);
                map[source] = component;
            }
            foreach (Component source in sources)
            {
                for (Type type = source.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    // Every instance field is copied, private and unserialized ones included;
                    // Unity copies only serialized fields.
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(source);
                        field.SetValue(map[source], value != null && map.ContainsKey(value) ? map[value] : value);
                    }
                }
            }
            copy.SetActive(original.m_active);
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;

        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every new object gets a RectTransform here, where Unity gives a plain Transform to
            // objects that are not UI.
            transform = new RectTransform { gameObject = this };
            m_components.Add(transform);
            Engine.s_objects.Add(this);
        }

        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get { return m_active && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating wakes the behaviours that have not had their Awake yet; deactivating stops the
        /// coroutines of the object and its children.
        /// </summary>
        public void SetActive(bool value)
        {
            m_active = value;
            if (activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
            else
            {
                Engine.StopInactive();
            }
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_components.Add(component);
            if (activeInHierarchy)
            {
                Engine.AwakeTree(this);
            }
            return component;
        }

        /// <summary>
        /// Depth first, this object first, on active objects only.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            foreach (Transform child in transform.m_children)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Transform : Component
    {
        Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 position { get; set; }

        public Vector3 eulerAngles { get; set; }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            // The angles are added component by component, whereas Unity composes the rotation as
            // a quaternion in the object's local space.
            eulerAngles = eulerAngles + eulers;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_awoken;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(r => r.m_owner == this);
        }
    }
}
