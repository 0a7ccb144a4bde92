// Stand-in for Unity's engine API: EngineHost is not Unity API but the stand-in's own control surface,
// the part the Unity player would play. The player program and the tests drive the engine with it.
//
// EngineHost members:
//   FrameTime        1/30 s: every Frame() advances Time.time by FrameTime * Time.timeScale.
//   RegisterScene(name, build)  registers the builder of a scene. SceneManager.LoadScene/LoadSceneAsync(name)
//                    runs it at the start of the next frame with that scene as the loading scene: objects it
//                    creates belong to the scene, and Awake/OnEnable of their components wait until the
//                    builder returns (then run for the active objects, in creation order).
//   Frame()          runs one frame: pending scene loads/unloads (in call order) -> Start of components that
//                    woke since -> Update -> due coroutines, then due Invokes -> LateUpdate -> 2D triggers
//                    (OnTriggerEnter2D/OnTriggerExit2D) -> end of frame (screenshots, Destroy) -> time advance.
//   RunSeconds(s)    runs round(s * 30) frames.
//   SetScreen(w, h, dpi = 326)  Screen.width/height/dpi (default 750 x 1334 at 326 dpi).
//   SetEditor(b)     Application.isEditor (default false: a built player).
//   SetDataPath(dir) Application.persistentDataPath (created if missing); PlayerPrefs and Player.log live there.
//   SetPointer(position, pressed)  input state for the next frames: Input.mousePosition = position;
//                    Input.anyKey, GetMouseButton(0) and touchCount (1) while pressed; GetButtonDown("Fire1")
//                    and GetMouseButtonDown(0) true in the one frame in which pressed turns true;
//                    GetButtonUp("Fire1") and GetMouseButtonUp(0) in the frame in which it turns false.
//   Pause(), Resume()  OnApplicationPause(true/false) to every enabled MonoBehaviour on an active object, at once.
//   Roots            live root objects of all loaded scenes in scene load order, then the DontDestroyOnLoad
//                    ones; each scene's in creation/sibling order.
//   LoadedScenes     names of the loaded scenes in load order ("Untitled" holds objects made before any load).
//   SceneOf(go)      scene of the object's root ("DontDestroyOnLoad" for those); null for a destroyed object.
//   OpenedUrls       every Application.OpenURL, in order.
//   Seed(seed)       reseeds UnityEngine.Random's System.Random.
//   Exceptions       every exception a script message, Invoke or coroutine threw (Unity logs it to Player.log
//                    and goes on; so does the stand-in, and it also keeps it here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<string> Urls = new List<string>();

        public static void RegisterScene(string name, Action build) { Engine.Register(name, build); }

        public static void Frame() { Engine.Frame(); }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static void SetScreen(int width, int height, float dpi = 326f)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
            Screen.s_Dpi = dpi;
        }

        public static void SetEditor(bool isEditor) { Application.s_IsEditor = isEditor; }

        public static void SetDataPath(string dir)
        {
            Directory.CreateDirectory(dir);
            Application.s_PersistentDataPath = Path.GetFullPath(dir);
            PlayerPrefs.Reload();
        }

        public static void SetPointer(Vector3 position, bool pressed)
        {
            Engine.PointerPosition = position;
            Engine.Pressed = pressed;
        }

        public static void Pause() { Engine.SendPause(true); }
        public static void Resume() { Engine.SendPause(false); }

        public static IReadOnlyList<GameObject> Roots { get { return Engine.LiveRoots(); } }

        public static IReadOnlyList<string> LoadedScenes { get { return Engine.Loaded.ConvertAll(s => s.Name); } }

        public static string SceneOf(GameObject go) { return Engine.SceneOf(go); }

        public static List<string> OpenedUrls { get { return Urls; } }

        public static void Seed(int seed) { Random.Generator = new System.Random(seed); }

        public static IReadOnlyList<Exception> Exceptions { get { return Engine.Exceptions; } }
    }
}
