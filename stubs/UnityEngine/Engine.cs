// Stands in for Unity's player loop: frames of 1/60 s with Start, Update and coroutines, time,
// touches and keys, scenes and saved prefs. Engine is the host's side that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, unlike Unity, where frame time varies.
        /// </summary>
        public const float FrameTime = 1 / 60f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly List<string> Log = new List<string>();
        public static bool Quit;
        internal static readonly List<Routine> Routines = new List<Routine>();
        internal static string sceneToLoad, activeScene;
        static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int resumeFrame;
        }

        /// <summary>
        /// The scripts of the active objects, in the order they were created.
        /// </summary>
        public static IEnumerable<MonoBehaviour> Behaviours => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        public static void Reset()
        {
            Objects.Clear();
            Scenes.Clear();
            Log.Clear();
            Routines.Clear();
            Quit = false;
            sceneToLoad = activeScene = null;
            Input.touches = new Touch[0];
            Input.key = null;
            Time.timeScale = 1;
        }

        public static void Touch(float x, float y, bool overUI)
        {
            Input.touches = Input.touches.Append(new Touch { fingerId = Input.touches.Length, phase = TouchPhase.Began, position = new Vector2(x, y), overUI = overUI }).ToArray();
        }

        public static void Key(KeyCode key)
        {
            Input.key = key;
        }

        /// <summary>
        /// Runs one frame and answers whether a scene was loaded at its end.
        /// </summary>
        public static bool Frame()
        {
            frame++;
            IEnumerable<MonoBehaviour> behaviours = Behaviours;
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Call(behaviour, "Update");
            }
            foreach (Routine routine in Routines.ToList())
            {
                if (Routines.Contains(routine) && frame >= routine.resumeFrame)
                {
                    Step(routine);
                }
            }
            // Touches and keys last one frame and a touch is only ever in phase Began, unlike
            // Unity, which follows a held finger through later phases.
            Input.touches = new Touch[0];
            Input.key = null;
            if (sceneToLoad == null)
            {
                return false;
            }
            Objects.RemoveAll(o => o.destroyed = !o.kept);
            Routines.RemoveAll(r => r.owner.gameObject.destroyed);
            activeScene = sceneToLoad;
            sceneToLoad = null;
            if (Scenes.TryGetValue(activeScene, out Action build))
            {
                build();
            }
            return true;
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine started = new Routine { owner = owner, routine = routine };
            Routines.Add(started);
            Step(started);
        }

        static void Step(Routine routine)
        {
            if (!routine.routine.MoveNext())
            {
                Routines.Remove(routine);
                return;
            }
            WaitForSecondsRealtime wait = routine.routine.Current as WaitForSecondsRealtime;
            // Only WaitForSecondsRealtime is timed, rounded to whole frames with one at least; any
            // other yielded value resumes next frame, so WaitForEndOfFrame does not wait as in
            // Unity.
            routine.resumeFrame = frame + Math.Max(1, (int)Math.Round((wait?.seconds ?? 0) / FrameTime));
        }
    }

    public class WaitForSecondsRealtime
    {
        public readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float deltaTime => Engine.FrameTime * timeScale;
    }

    public enum TouchPhase { Began }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        internal bool overUI;
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        internal static KeyCode? key;

        public static bool GetKeyDown(KeyCode code)
        {
            return key == code;
        }
    }

    /// <summary>
    /// Ints kept in a file in the working folder, so they survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";

        static Dictionary<string, int> Read()
        {
            return System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            // Each SetInt writes the file at once; Unity keeps values in memory until
            // PlayerPrefs.Save or quit.
            System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        public EventSystem()
        {
            current = this;
        }

        /// <summary>
        /// Whether that touch landed on a button and not on the road.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            // Reads a flag the host put on the touch, where Unity casts against the UI.
            return Input.touches.Any(t => t.fingerId == pointerId && t.overUI);
        }
    }
}
