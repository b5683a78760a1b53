// Stand-in for Unity's cameras, renderers, sound, screen and animation, part of the plain stand-in for the Unity engine: state only, nothing drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
    }
}

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Takes the first enabled live camera, where Unity picks the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.Live<Camera>().FirstOrDefault(c => c.enabled);
    }

    public class Renderer : Component
    {
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, whereas Unity clears it when a clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => isPlaying = true;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        static AudioListener() => EngineHost.OnReset += () => volume = 1f;
    }

    public static class QualitySettings
    {
        static int level;
        static QualitySettings() => EngineHost.OnReset += () => level = 0;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        static Screen() => EngineHost.OnReset += () => SetResolution(1920, 1080, true);
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }
}
