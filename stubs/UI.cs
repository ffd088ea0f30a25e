// Stand-in for Unity's UI, events, event system and scene manager (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement): only what the game's
// scripts, the example and the tests call. Nothing is drawn; the host presses buttons by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Host.print($"{e.GetType().Name} in a listener: {e.Message}");
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.EventSystems
{
    // no pointer is tracked over the UI: the host presses buttons directly, not through the pointer
    public class EventSystem : Component
    {
        public static EventSystem current;
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        // the scenes in build order, each with the host's code that builds it
        public static (string name, Action build)[] scenes;
        internal static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = scenes[active].name };
        // as in Unity, the load happens at the end of the frame
        public static void LoadScene(int index) => Host.sceneToLoad = index;
        public static void LoadScene(string name) => LoadScene(Array.FindIndex(scenes, s => s.name == name));
    }
}
