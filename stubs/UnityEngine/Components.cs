// Stand-in for the Unity engine's built-in components and assets (UnityEngine): camera, animator,
// renderers, colliders, text mesh, audio, textures, sprites and materials. Plain data holders,
// with real numbers where the game computes with them (bounds, the orthographic camera).
namespace UnityEngine
{
    /// <summary>An orthographic camera; the viewport and screen conversions are real.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The scene's camera named "Main Camera", made when the scene has none.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.Find("Main Camera");
                if (!go)
                {
                    go = new GameObject("Main Camera");
                    go.transform.position = new Vector3(0, 0, -10);
                }
                return go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float aspect = Screen.width * rect.width / (Screen.height * rect.height);
            Vector3 offset = new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
            return transform.position + transform.rotation * offset;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float vx = (p.x / Screen.width - rect.x) / rect.width;
            float vy = (p.y / Screen.height - rect.y) / rect.height;
            return ViewportToWorldPoint(new Vector3(vx, vy, p.z));
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Keeps the state last played and the trigger last set; no animation runs.</summary>
    public class Animator : Behaviour
    {
        private string state = string.Empty;
        internal string lastTrigger = string.Empty;

        public void Play(string stateName) { state = stateName; }

        public void SetTrigger(string trigger) { lastTrigger = trigger; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    /// <summary>A unit mesh at the object's position, scaled by its local scale.</summary>
    public class Renderer : Component
    {
        private Material mat;
        public int sortingOrder;

        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }

        public Material material
        {
            get { return mat ?? (mat = new Material { name = name }); }
            set { mat = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Collider : Component
    {
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    public class BoxCollider : Collider { }

    public class SphereCollider : Collider { }

    public class Collider2D : Behaviour { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Texture : Object
    {
        public virtual int width { get { return 1; } }
        public virtual int height { get { return 1; } }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = texture.name };
        }
    }

    /// <summary>A blank clip: the name of the sound it stands for.</summary>
    public class AudioClip : Object { }

    /// <summary>Plays nothing: prints the clip it is asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[sound] " + (clip ? clip.name : "none") + (loop ? " (looping)" : string.Empty));
        }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip oneShot) { Debug.Log("[sound] " + oneShot.name); }
    }
}
