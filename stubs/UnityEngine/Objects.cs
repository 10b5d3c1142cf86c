// Stands in for Unity (UnityEngine): the objects, components and maths that the game's scripts
// and the start call, with only those members. It draws nothing; Engine.cs runs the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Keeps the object when a scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        /// <summary>
        /// Removes the object and its scripts.
        /// </summary>
        public static void Destroy(GameObject target)
        {
            target.destroyed = true;
            // The object goes at once, where Unity destroys it at the end of the frame.
            Engine.Objects.Remove(target);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        bool active = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// No parents are checked, since this stub has no hierarchy, unlike Unity.
        /// </summary>
        public bool activeInHierarchy => active && !destroyed;

        public void SetActive(bool value)
        {
            // Only a flag is set; no OnEnable or OnDisable is called, unlike Unity.
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is called here, unlike Unity, which calls them as the component
            // is added.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.Routines.RemoveAll(r => r.routine == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.Routines.RemoveAll(r => r.owner == this);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * System.Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// What the stand-ins play, show or open goes here for the start to print.
        /// </summary>
        public static void Log(object message)
        {
            Engine.Log.Add(message.ToString());
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Quit = true;
            Debug.Log("quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("open " + url);
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }
}
