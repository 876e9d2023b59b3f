// Stand-in for the Unity engine's UI, scene management and post-processing parts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The scene is changed at the end of the frame; the host builds it.
        public static void LoadScene(int sceneBuildIndex) => Engine.next = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Component
    {
        public PostProcessProfile profile = new PostProcessProfile();
    }

    public class PostProcessProfile
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings { }

    public class FloatParameter
    {
        public float value;
    }

    public class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }
}
