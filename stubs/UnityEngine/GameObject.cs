// Stand-in for the Unity engine (UnityEngine): GameObject (components, active state, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_InWorld;    // false for prefab templates and clones still being built
        internal bool m_Kept;       // DontDestroyOnLoad
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (inWorld)
                EngineHost.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (m_InWorld && c is Behaviour b)
                EngineHost.s_Behaviours.Add(b);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Awake (and OnEnable) run here when the object is active in hierarchy.
        public Component AddComponent(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
                throw new ArgumentException("AddComponent: cannot add " + componentType);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Serialization.FillDefaults(c, 0);
            Attach(c);
            if (m_InWorld && c is Behaviour b && activeInHierarchy)
                Lifecycle.AwakeAndEnable(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }

        // Depth first, this object first; inactive objects are skipped unless asked for.
        bool Collect<T>(List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
                return false;
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    list.Add(t);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
                if (child.m_GameObject.Collect(list, includeInactive, firstOnly))
                    return true;
            return false;
        }

        // The first active object of that name, at any depth.
        public static GameObject Find(string name)
        {
            // Unity's Find also accepts a path with '/' and walks the hierarchy along it, but this
            // stub only compares the whole string with each registered object's name, so a path
            // matches only an object that has that exact string as its name.
            foreach (GameObject go in EngineHost.s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy && go.name == name)
                    return go;
            return null;
        }

        public void SendMessage(string methodName)
        {
            Lifecycle.SendMessage(this, methodName, false, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Lifecycle.SendMessage(this, methodName, true, value);
        }
    }
}
