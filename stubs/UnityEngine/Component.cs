// Stand-in for UnityEngine.Component: the GameObject link, lookups and the per-component lifecycle state.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledCalled;

        public Component()
        {
            // Made with new outside AddComponent, the component gets no GameObject and nothing is
            // logged; Unity logs a warning when a MonoBehaviour is created with new.
            m_GameObject = GameObject.s_Constructing;
        }

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.m_Transform; } }

        // Unity 4 shortcuts.
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        internal virtual bool IsEnabledFlag { get { return true; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponentsOfType(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            m_GameObject.BroadcastInternal(methodName, null, options);
        }

        // Awake once, then OnEnable if enabled, as the GameObject becomes active.
        internal void Activate()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake");
            }
            if (!m_Destroyed && !m_EnabledCalled && IsEnabledFlag && m_GameObject.activeInHierarchy)
            {
                m_EnabledCalled = true;
                Messages.Send(this, "OnEnable");
            }
        }

        // The GameObject stops being active: OnDisable, and its coroutines stop.
        internal void Deactivate()
        {
            if (m_EnabledCalled)
            {
                m_EnabledCalled = false;
                Messages.Send(this, "OnDisable");
            }
            if (this is MonoBehaviour mb) Coroutines.StopAll(mb);
        }

        internal void DestroyComponentNow()
        {
            if (m_Destroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Deactivate();
            if (m_Awoken) Messages.Send(this, "OnDestroy");
            m_GameObject?.m_Components.Remove(this);
            m_Destroyed = true;
        }
    }
}
