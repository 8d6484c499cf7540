// Stand-in for UnityEngine.GameObject: components, activation, tags, Find, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        [ThreadStatic] internal static GameObject s_Constructing;

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;
        internal string m_Tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            m_Name = name;
            m_ActiveSelf = active;
            s_All.Add(this);
            m_Transform = (Transform)CreateComponent(typeof(Transform));
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        // Active in the scene: itself and every parent active (a prefab asset never is).
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; ; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                    if (t.m_Parent is null) return !t.m_GameObject.m_IsAsset;
                }
            }
        }

        // activeSelf along the parent chain, ignoring whether the object is a prefab asset.
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; t is not null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent is not null) t = t.m_Parent;
                return t.m_GameObject;
            }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted here; Unity throws when the tag is not defined in the
            // project's tag list.
            set { m_Tag = value; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) ActivateTree();
            else DeactivateTree();
        }

        // Awake (once) and OnEnable for this object and its active children, as they become active.
        internal void ActivateTree()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!activeInHierarchy) return;
                c.Activate();
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && activeInHierarchy) child.m_GameObject.ActivateTree();
        }

        internal void DeactivateTree()
        {
            foreach (Component c in m_Components.ToArray()) c.Deactivate();
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) child.m_GameObject.DeactivateTree();
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) DeactivateTree();
            DestroyTree();
            Transform parent = m_Transform.m_Parent;
            if (parent is not null) parent.m_Children.Remove(m_Transform);
        }

        void DestroyTree()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (c.m_Awoken) Messages.Send(c, "OnDestroy");
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                c.m_Destroyed = true;
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.m_GameObject.DestroyTree();
            m_Destroyed = true;
            s_All.Remove(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransformWithRect();
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first required type is added here; Unity's RequireComponent can name up
                // to three types and adds each one that is missing.
                Type r = req.m_Type0;
                if (r != null && !r.IsAbstract && FindComponent(r) is null) AddComponent(r);
            }
            Component c = CreateComponent(componentType);
            if (activeInHierarchy) c.Activate();
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            GameObject previous = s_Constructing;
            s_Constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                s_Constructing = previous;
            }
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        // Unity swaps the Transform for a RectTransform when one is added; the hierarchy stays.
        internal void ReplaceTransformWithRect()
        {
            Transform old = m_Transform;
            RectTransform rt = (RectTransform)CreateComponent(typeof(RectTransform));
            m_Components.Remove(rt);
            m_Components[m_Components.IndexOf(old)] = rt;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent is not null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            rt.m_Awoken = old.m_Awoken;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t) result.Add(t);
            return result.ToArray();
        }

        internal Component[] GetComponentsOfType(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) result.Add(c);
            return result.ToArray();
        }

        // Depth first, this object first; inactive objects are skipped (Unity's default).
        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(found, true);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(found, false);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, false, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool firstOnly, bool includeInactive = false)
        {
            if (!includeInactive && !ActiveChain) return;
            foreach (Component c in m_Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (firstOnly) return;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.CollectInChildren(found, firstOnly, includeInactive);
                if (firstOnly && found.Count > 0) return;
            }
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t is not null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!go.ActiveChain) continue;
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessageInternal(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            SendMessageInternal(methodName, new[] { value }, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            BroadcastInternal(methodName, new[] { parameter }, options);
        }

        internal bool Deliver(string methodName, object[] args)
        {
            if (!activeInHierarchy) return false;
            bool found = false;
            foreach (Component c in m_Components.ToArray())
                if (!c.m_Destroyed && Messages.Send(c, methodName, args)) found = true;
            return found;
        }

        internal void SendMessageInternal(string methodName, object[] args, SendMessageOptions options)
        {
            if (!Deliver(methodName, args) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal void BroadcastInternal(string methodName, object[] args, SendMessageOptions options)
        {
            if (!BroadcastTree(methodName, args) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool BroadcastTree(string methodName, object[] args)
        {
            bool found = Deliver(methodName, args);
            foreach (Transform child in m_Transform.m_Children.ToArray())
                if (child.m_GameObject.BroadcastTree(methodName, args)) found = true;
            return found;
        }

        public static GameObject Find(string name)
        {
            // Only an exact name is matched here; Unity's Find also takes a path with '/' and
            // walks the hierarchy by it.
            foreach (GameObject go in s_All)
                if (go.m_Name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined finds nothing here (null, or an empty array in
            // FindGameObjectsWithTag); Unity throws for a tag that is not defined.
            foreach (GameObject go in s_All)
                if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in s_All)
                if (go.m_Tag == tag && go.activeInHierarchy) found.Add(go);
            return found.ToArray();
        }

        // Every component of every GameObject active in the scene, as a snapshot.
        internal static List<Component> LiveComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in s_All.ToArray())
                if (go.activeInHierarchy) list.AddRange(go.m_Components);
            return list;
        }
    }
}
