// Stands in for Unity's camera, renderers, sprites, audio and UI: they hold what the scripts set
// and read. Nothing is drawn or heard; a clip played goes to Debug.Log.
namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main;
        public float orthographicSize;

        public Camera()
        {
            main = this;
        }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;

        public void SetTextureOffset(string name, Vector2 value)
        {
            // Any other property name is ignored, unlike Unity.
            if (name == "_MainTex")
            {
                mainTextureOffset = value;
            }
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public int sortingOrder;
        public string sortingLayerName;
        // The model's own size, before the transform scales it.
        public Vector3 meshSize;

        public Bounds bounds => new Bounds { size = new Vector3(meshSize.x * transform.localScale.x, meshSize.y * transform.localScale.y, meshSize.z * transform.localScale.z) };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, while in Unity it turns false when a clip that does
            // not loop ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound " + clip.name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
    }
}
