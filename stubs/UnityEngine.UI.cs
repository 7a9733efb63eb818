// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement):
// the UI components, button events and scene loading that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are built by code that the host registers under a name, matched case-insensitively.
    /// </summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        internal static string pending;
        internal static bool building;

        public static void AddScene(string sceneName, Action build) => scenes[sceneName] = build;

        // The load takes place at the end of the frame.
        public static void LoadSceneAsync(string sceneName) => pending = sceneName;

        internal static bool LoadPending()
        {
            if (pending == null) return false;
            Action build = scenes[pending];
            pending = null;
            foreach (GameObject go in GameObject.all.Where(go => go.transform.parent == null && !go.persistent).ToArray())
            {
                go.DestroyTree();
            }
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            Behaviour[] behaviours = GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.Behaviours).ToArray();
            foreach (Behaviour b in behaviours) b.Wake();
            foreach (Behaviour b in behaviours) b.Enable();
            return true;
        }
    }
}
