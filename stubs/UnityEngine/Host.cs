// Not engine API: the host's side of the stand-in (frames, scenes, resources, pointer events, reset), for the Player and tests.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> LoadedScenes = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        // Animator state name -> seconds (absent: 1 s).
        public static readonly Dictionary<string, float> StateLengths = new Dictionary<string, float>();

        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        static readonly object s_LogLock = new object();

        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null) go.DestroyNow();
            GameObject.s_All.Clear();
            Object.s_PendingDestroy.Clear();
            Coroutines.s_Active.Clear();
            Invokes.s_Pending.Clear();
            ScriptableObject.s_Live.Clear();
            Time.s_Time = Time.s_DeltaTime = Time.s_Realtime = 0f;
            Time.s_FrameCount = 0;
            Application.HostReset();
            PlayerPrefs.HostReset();
            Input.HostReset();
            Physics2D.HostReset();
            RenderTexture.ResetAll();
            s_Scenes.Clear();
            s_Resources.Clear();
            StateLengths.Clear();
            lock (s_LogLock) Log.Clear();
            Exceptions.Clear();
            LoadedScenes.Clear();
            OpenedUrls.Clear();
            AndroidJavaObject.TestInstalledPackages.Clear();
            QuitRequested = false;
        }

        public static void Step(float deltaTime = 1f / 30f, int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        static void Frame(float dt)
        {
            Time.s_FrameCount++;
            Time.s_DeltaTime = dt;
            Time.s_Time += dt;
            Time.s_Realtime += dt;

            for (int pass = 0; pass < 10 && StartPending(); pass++) { }
            // FixedUpdate runs exactly once per frame, whatever dt is; Unity runs it zero or more
            // times per frame on a fixed timestep.
            Broadcast("FixedUpdate");
            Broadcast("Update");
            // Frames run faster than real time: a download in flight is waited for here.
            WWW.WaitForPending(15000);
            Coroutines.RunFrame();
            Invokes.Run();
            // Physics is stepped here, after Update, coroutines and Invoke; in Unity the physics
            // step follows FixedUpdate.
            Guard(Physics2D.HostStep);
            Broadcast("LateUpdate");
            Coroutines.RunEndOfFrame();
            Object.FlushPendingDestroys();
            if (Application.s_PendingLevel != null)
            {
                Application.PerformPendingLoad();
                Object.FlushPendingDestroys();
            }
            Guard(Input.HostEndFrame);
        }

        // Start, once, for enabled components on active objects, before their first Update.
        static bool StartPending()
        {
            bool any = false;
            foreach (Component c in GameObject.LiveComponents())
            {
                if (c.m_Started || !c.m_Awoken || c.m_Destroyed || !c.IsEnabledFlag || !c.m_GameObject.activeInHierarchy) continue;
                c.m_Started = true;
                any = true;
                Messages.Send(c, "Start", null, out object result);
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb) Coroutines.Start(mb, routine, "Start");
            }
            return any;
        }

        static void Broadcast(string message)
        {
            foreach (Component c in GameObject.LiveComponents())
                if (c.m_Started && !c.m_Destroyed && c.IsEnabledFlag && c.m_GameObject.activeInHierarchy) Messages.Send(c, message);
        }

        static void SendToAll(string message, params object[] args)
        {
            foreach (Component c in GameObject.LiveComponents())
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Messages.Send(c, message, args);
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        // Steps frames until the condition holds or maxSeconds of game time pass; returns the condition.
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float deltaTime = 1f / 30f)
        {
            float end = Time.s_Time + maxSeconds;
            while (!condition())
            {
                if (Time.s_Time >= end) return false;
                Step(deltaTime);
            }
            return true;
        }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        // A registered GameObject becomes a prefab asset (see MakePrefab).
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject go) MakePrefab(go);
            s_Resources[path] = asset;
        }

        // Takes a GameObject out of the scene and makes it a prefab asset: active, but never awake, updated
        // or found; Instantiate makes live copies. Build it inactive so its scripts' Awake never runs.
        public static GameObject MakePrefab(GameObject root)
        {
            GameObject r = root.Root;
            if (r.activeInHierarchy) r.DeactivateTree();
            r.m_IsAsset = true;
            r.m_ActiveSelf = true;
            return root;
        }

        public static void ApplicationPause(bool pause)
        {
            SendToAll("OnApplicationPause", pause);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // ---- pointer events, delivered like ExecuteEvents.ExecuteHierarchy ----

        public static void PointerDown(GameObject target, Vector2 position)
        {
            ExecuteHierarchy<IPointerDownHandler>(target, NewEvent(position), (h, d) => h.OnPointerDown(d));
        }

        public static void PointerUp(GameObject target, Vector2 position)
        {
            ExecuteHierarchy<IPointerUpHandler>(target, NewEvent(position), (h, d) => h.OnPointerUp(d));
        }

        public static void Click(GameObject target, Vector2 position = default(Vector2))
        {
            PointerEventData data = NewEvent(position);
            ExecuteHierarchy<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            ExecuteHierarchy<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            ExecuteHierarchy<IPointerClickHandler>(target, data, (h, d) => h.OnPointerClick(d));
        }

        // The drag goes to the first object from target upwards with an IDragHandler, as in Unity.
        public static void Drag(GameObject target, Vector2 from, Vector2 to, int steps = 5)
        {
            GameObject dragged = FindHandlerObject<IDragHandler>(target);
            if (dragged is null) return;
            PointerEventData data = NewEvent(from);
            Execute<IInitializePotentialDragHandler>(dragged, data, (h, d) => h.OnInitializePotentialDrag(d));
            Execute<IBeginDragHandler>(dragged, data, (h, d) => h.OnBeginDrag(d));
            Vector2 previous = from;
            if (steps < 1) steps = 1;
            for (int i = 1; i <= steps; i++)
            {
                float t = (float)i / steps;
                Vector2 p = new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
                data.position = p;
                data.delta = new Vector2(p.x - previous.x, p.y - previous.y);
                previous = p;
                Execute<IDragHandler>(dragged, data, (h, d) => h.OnDrag(d));
            }
            // No pointer down, pointer up or OnDrop is sent; in Unity, releasing a drag also sends
            // OnDrop to the handler under the pointer.
            Execute<IEndDragHandler>(dragged, data, (h, d) => h.OnEndDrag(d));
        }

        public static void MouseDown(GameObject target)
        {
            target.SendMessageInternal("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
        }

        public static void MouseUp(GameObject target)
        {
            target.SendMessageInternal("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
        }

        static PointerEventData NewEvent(Vector2 position)
        {
            PointerEventData data = new PointerEventData(null);
            data.position = position;
            data.pressPosition = position;
            data.delta = new Vector2(0f, 0f);
            return data;
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is T h)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                list.Add(h);
            }
            return list;
        }

        static GameObject FindHandlerObject<T>(GameObject target) where T : class
        {
            for (Transform t = target?.m_Transform; t is not null; t = t.m_Parent)
                if (Handlers<T>(t.m_GameObject).Count > 0) return t.m_GameObject;
            return null;
        }

        static void ExecuteHierarchy<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            GameObject go = FindHandlerObject<T>(target);
            if (go is not null) Execute(go, data, call);
        }

        static void Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
        {
            foreach (T h in Handlers<T>(go))
            {
                try
                {
                    call(h, data);
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        // ---- console ----

        internal static void WriteLine(string line)
        {
            lock (s_LogLock)
            {
                Log.Add(line);
                Console.Out.WriteLine(line);
            }
        }

        internal static void ReportException(Exception e)
        {
            lock (s_LogLock) Exceptions.Add(e);
            WriteLine("[Exception] " + e);
        }
    }
}
