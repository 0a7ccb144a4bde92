// Stand-in for Unity's engine API (Component, Behaviour, Transform, RectTransform): components forward
// to their GameObject; Transform holds the hierarchy (position = parent's position + localPosition).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string value) { m_GameObject.name = value; }

        // Called when the component joins its GameObject (AddComponent, Instantiate).
        internal virtual void Attached()
        {
        }

        // Called when the component is destroyed.
        internal virtual void Detached()
        {
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && !m_Destroyed)
                {
                    if (value)
                    {
                        Engine.Activate(mb);
                    }
                    else
                    {
                        Engine.Disable(mb);
                    }
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

        internal Transform Root()
        {
            Transform t = this;
            while (t.m_Parent != null)
            {
                t = t.m_Parent;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        // The object becomes the last child of p (or the last root object of its scene for null).
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
            {
                return;
            }
            for (Transform a = p; a != null; a = a.m_Parent)
            {
                if (a == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant " + p.name + ".");
                    return;
                }
            }
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 world = position;
            if (p == null)
            {
                SceneData scene = Engine.RootScene(go);
                Detach();
                go.m_Scene = scene;
                scene.Roots.Add(go);
            }
            else
            {
                AttachTo(p);
            }
            // Only the world position is kept here; Unity keeps world rotation and scale as well
            // when worldPositionStays is true.
            if (worldPositionStays)
            {
                position = world;
            }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive)
            {
                if (nowActive)
                {
                    Engine.Wake(go);
                }
                else
                {
                    Engine.Sleep(go);
                }
            }
            Engine.ParentChanged(go);
        }

        internal void Detach()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent = null;
            }
            else if (gameObject.m_Scene != null)
            {
                gameObject.m_Scene.Roots.Remove(gameObject);
                gameObject.m_Scene = null;
            }
        }

        internal void AttachTo(Transform p)
        {
            Detach();
            m_Parent = p;
            p.m_Children.Add(this);
        }

        internal void CopyLocal(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalRotation = src.m_LocalRotation;
            m_LocalScale = src.m_LocalScale;
            if (this is RectTransform rt && src is RectTransform srt)
            {
                rt.m_SizeDelta = srt.m_SizeDelta;
            }
        }

        /// <summary>
        /// No rotation or scale enters here: the world position is the parents' localPositions
        /// summed with this one. Unity instead maps localPosition through the parent's rotation and
        /// scale, so the two differ under any rotated or scaled parent.
        /// </summary>
        public Vector3 position { get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; } set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; } }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }

        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }

        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        // As Unity's enumerator: walks by index over the live child list.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_Children.ToArray())
            {
                child.SetParent(null, true);
            }
        }


    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        // The x,y of localPosition.
        public Vector2 anchoredPosition { get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); } set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); } }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        // The rectangle in local space: size is sizeDelta, centred on the object's position (pivot 0.5, 0.5).
        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
