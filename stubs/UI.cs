// Stand-in for Unity (not the engine itself): UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems
// and UnityEngine.SceneManagement, as plain holders. Nothing is drawn; the host clicks a button by
// invoking its onClick.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public class ButtonClickedEvent : UnityEvent { }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The pointer is over a UI object when the first touch's ray first meets an enabled 2D collider
    /// (the canvas objects that catch touches), picked like OnMouseDown.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject(int pointerId = -1) => Camera.main != null &&
            Physics.Hits(Camera.main.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity, Physics.DefaultRaycastLayers, true).FirstOrDefault().collider is Collider2D;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>Loading a scene destroys every root not kept by DontDestroyOnLoad and raises sceneLoaded,
    /// on which the host builds the scene's objects (scenes are engine assets). A load asked for during a
    /// frame happens at its end.</summary>
    public static class SceneManager
    {
        internal static UnityAction<Scene, LoadSceneMode> handlers;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded { add => handlers += value; remove => handlers -= value; }
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
