// Stand-in for Unity's engine API (UnityEngine.GameObject): a named object with a RectTransform and
// components; activation sends OnEnable/OnDisable (and a first Awake) down the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal int m_Layer;
        internal string m_Tag = "Untagged";
        internal bool m_Deferred;      // created but not woken yet (scene build, Instantiate in progress)
        internal SceneData m_Scene;    // meaningful for root objects

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// Every object starts with a RectTransform here, whereas Unity's constructor gives a plain
        /// Transform.
        /// </summary>
        public GameObject(string name)
        {
            m_Name = name;
            Attach(new RectTransform());
            Engine.Created(this);
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any value is stored here, whereas Unity accepts only layers 0 to 31 and logs an error
        /// for any other.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        /// <summary>
        /// Any string is stored here, whereas Unity throws for a tag that is not defined in its tag
        /// list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform p = transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now)
                {
                    Engine.Wake(this);
                }
                else
                {
                    Engine.Sleep(this);
                }
            }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            c.Attached();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed)
            {
                throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                // Only an exact type match counts as a duplicate here, whereas Unity's
                // DisallowMultipleComponent also blocks a subtype of the component.
                foreach (Component c in m_Components)
                {
                    if (c.GetType() == componentType)
                    {
                        Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name
                            + " because such a component is already added to the game object!");
                        return null;
                    }
                }
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component added = (Component)Activator.CreateInstance(componentType, true);
            Attach(added);
            if (added is MonoBehaviour mb && !m_Deferred && activeInHierarchy)
            {
                Engine.Activate(mb);
            }
            return added;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return Collect(typeof(T), false, false).ConvertAll(c => (T)(object)c).ToArray();
        }


        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<Component> found = Collect(typeof(T), true, includeInactive, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(typeof(T));
                    if (c != null)
                    {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        // Depth first: this object, then each child's subtree in sibling order.
        private List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly = false)
        {
            List<Component> found = new List<Component>();
            Collect(this, type, children, includeInactive, firstOnly, found);
            return found;
        }

        private static void Collect(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> found)
        {
            if (children && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            if (!children)
            {
                return;
            }
            foreach (Transform child in go.transform.m_Children)
            {
                Collect(child.gameObject, type, true, includeInactive, firstOnly, found);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

        // The first active object of the loaded scenes with that name, in hierarchy order.
        public static GameObject Find(string name)
        {
            foreach (Object o in Engine.FindAll(typeof(GameObject)))
            {
                // The whole name is compared, so a path such as "Parent/Child" finds nothing here,
                // whereas Unity walks the hierarchy for a name that contains '/'.
                if (o.name == name)
                {
                    return (GameObject)o;
                }
            }
            return null;
        }
    }
}
