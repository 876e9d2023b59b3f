// Stand-in for the Unity engine: time, input that the host sets each frame, cursor, console,
// camera, attributes, and blank animation, particle and audio placeholders that record what played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        internal static double now;
    }

    public enum KeyCode { W, A, S, D, Space, LeftShift, LeftControl, Escape, K, R, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Mouse0, Mouse1 }

    public static class Input
    {
        // The keys and mouse buttons held in this frame and the mouse's movement; the host sets them.
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static float mouseX, mouseY;
        internal static HashSet<KeyCode> last = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && (GetKeyDown(KeyCode.Mouse0) || GetKeyDown(KeyCode.LeftControl));

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.A);
                case "Vertical": return Axis(KeyCode.W, KeyCode.S);
                case "Mouse X": return mouseX;
                // Any other axis name reads mouseY; Unity throws for an axis that is not set up.
                default: return mouseY;
            }
        }

        static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1f : 0f) - (GetKey(minus) ? 1f : 0f);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static bool quitRequested;

        /// <summary>
        /// Unity's Quit ends the player; this only sets a flag.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.live.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public class Animator : Component
    {
        // Placeholder clip lengths by state name; the scene sets them.
        public Dictionary<string, float> clipLengths = new Dictionary<string, float>();
        string state = "";
        double end;

        /// <summary>
        /// Blend time is ignored; the state switches at once, unlike Unity's blend.
        /// </summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
        {
            state = stateName;
            clipLengths.TryGetValue(stateName, out float length);
            end = Time.now + length;
        }

        // Once the clip has run, the animator is back in its default state.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(Time.now < end ? state : "");
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state) => this.state = state;

        public bool IsName(string name) => name == state;
    }

    public class ParticleSystem : Component
    {
        public void Play() => Engine.played.Add(name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.played.Add(clip.name);
        }

        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.played.Add(clip.name);
    }
}
