// Stand-in for the Unity engine (UnityEngine): the player's frame loop and scenes, driven by the host
// (EngineHost is stand-in only), and UnityEngine.SceneManagement.SceneManager.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Action<string> Log = Console.WriteLine;
        public static List<string> Errors = new List<string>();
        public static bool QuitRequested;

        static string s_DataPath = "save";

        // PlayerPrefs folder; PlayerPrefs are read from DataPath/prefs.json when it is set.
        public static string DataPath
        {
            get { return s_DataPath; }
            set
            {
                s_DataPath = value;
                PlayerPrefs.Load();
            }
        }

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_Routines = new List<Coroutine>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<(string, AsyncOperation)> s_PendingLoads = new List<(string, AsyncOperation)>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();

        // Fresh world: every object dropped without callbacks; registered scenes stay.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                    c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            foreach (Coroutine co in s_Routines)
                co.m_Done = true;
            s_Routines.Clear();
            s_PendingDestroy.Clear();
            s_PendingLoads.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            QuitRequested = false;
            Errors.Clear();
            Resources.ClearCache();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        internal static bool HasScene(string name)
        {
            return s_Scenes.ContainsKey(name);
        }

        // Immediate: destroys every object not kept (with OnDestroy), then builds the scene.
        public static void LoadScene(string name)
        {
            if (!s_Scenes.TryGetValue(name, out Action build))
                throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject root in Roots())
                if (!root.m_Kept)
                    Lifecycle.DestroyObject(root, true);
            build();
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            s_PendingLoads.Add((name, op));
        }

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();

            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && !b.m_Destroyed && b.m_Awoken && b.m_Enabled && b.m_GameObject.activeInHierarchy)
                {
                    b.m_Started = true;
                    Lifecycle.Send(b, "Start");
                }
            }
            SendToStarted("Update");

            foreach (Coroutine co in s_Routines.ToArray())
                if (co.Ready())
                    co.Step();
            s_Routines.RemoveAll(co => co.m_Done);

            SendToStarted("LateUpdate");

            while (s_PendingDestroy.Count > 0)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    if (o is GameObject go)
                        Lifecycle.DestroyObject(go, true);
                    else if (o is Component c)
                        Lifecycle.DestroyComponent(c);
                }
            }
            while (s_PendingLoads.Count > 0)
            {
                (string name, AsyncOperation op) = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                LoadScene(name);
                if (op != null)
                    op.isDone = true;
            }
        }

        static void SendToStarted(string message)
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.m_Started && !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy)
                    Lifecycle.Send(b, message);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.SetKey(key, down);
        }

        // Live root objects in creation order, active or not.
        public static IEnumerable<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.transform.m_Parent is null)
                    roots.Add(go);
            return roots;
        }

        internal static void Register(GameObject go)
        {
            go.m_InWorld = true;
            s_Objects.Add(go);
            foreach (Component c in go.m_Components)
                if (c is Behaviour b)
                    s_Behaviours.Add(b);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            GameObject go = obj as GameObject ?? (obj as Component)?.m_GameObject;
            if (go is null)
                return;
            if (!go.m_InWorld)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (!s_PendingDestroy.Exists(o => ReferenceEquals(o, obj)))
                s_PendingDestroy.Add(obj);
        }

        internal static void ReportException(Exception ex)
        {
            string text = "Exception: " + ex;
            Errors.Add(text);
            Log?.Invoke(text);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // This operation is marked done at the end of the RunFrame that requested it, right
            // after the scene's build has run, where Unity spreads an asynchronous load over later
            // frames.
            AsyncOperation op = new AsyncOperation();
            EngineHost.RequestLoad(sceneName, op);
            return op;
        }
    }
}
