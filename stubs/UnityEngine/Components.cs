// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and Transform (local values only; no renderer).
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

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        internal bool m_Awoken, m_EnableSent, m_Started;

        // Re-enabling sends OnEnable, disabling OnDisable (only once awakened and active in hierarchy).
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_GameObject is null || !m_GameObject.m_InWorld || m_Destroyed || !m_Awoken || !m_GameObject.activeInHierarchy)
                    return;
                if (value && !m_EnableSent)
                {
                    m_EnableSent = true;
                    Lifecycle.Send(this, "OnEnable");
                }
                else if (!value)
                    Lifecycle.Disable(this);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        // No world space here: position and rotation are the local values.
        public Vector3 position
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        /// <summary>
        /// These are the Euler angles of the local rotation, where Unity's eulerAngles gives the
        /// world rotation; the two differ only under a rotated parent.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // Local values are kept either way in this stand-in.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Transform newParent = IsNull(p) ? null : p;
            if (ReferenceEquals(newParent, m_Parent))
                return;
            for (Transform t = newParent; !(t is null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: " + name + " cannot be its own ancestor");
                    return;
                }
            }
            bool was = m_GameObject.activeInHierarchy;
            if (!(m_Parent is null))
                m_Parent.m_Children.RemoveRef(this);
            m_Parent = newParent;
            if (!(newParent is null))
                newParent.m_Children.Add(this);
            Lifecycle.ActiveChanged(m_GameObject, was);
        }

        // Direct child by name (inactive ones too); "A/B" walks down.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.m_Children.Find(c => c.m_GameObject.name == part);
                if (t is null)
                    return null;
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException in this stub, where Unity
            // throws a UnityException with the same message.
            if (index < 0 || index >= m_Children.Count)
                throw new ArgumentOutOfRangeException("index", "Transform child out of bounds");
            return m_Children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }
    }
}
