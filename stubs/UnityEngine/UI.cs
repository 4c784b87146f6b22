// Stand-in for the Unity engine's UI and scene manager: texts, images, bars and buttons, and
// scenes loaded by name or build index.
using System;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class Scrollbar : MonoBehaviour
    {
        float barSize;
        public float size { get => barSize; set => barSize = Math.Clamp(value, 0f, 1f); }
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>The host wires the clicks that a scene file would.</summary>
        public class ButtonClickedEvent
        {
            Action calls;
            public void AddListener(Action call) => calls += call;
            public void Invoke() => calls?.Invoke();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>A load takes place at the start of the next frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
        public static void LoadScene(string sceneName) =>
            Engine.pendingScene = Engine.scenes.FindIndex(scene => scene.name == sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Engine.pendingScene = sceneBuildIndex;
    }
}
