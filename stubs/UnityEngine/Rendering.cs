// Stand-in for Unity's rendering, animation and audio components (UnityEngine). Nothing is drawn or
// played: the components keep what they are given, and Animator records the state it is told to
// play and its parameters (clips do not run; the host calls their animation events).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera of an active object tagged MainCamera.</summary>
        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];

        public void SetVertexCount(int count) => System.Array.Resize(ref m_Positions, count);
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Canvas : Behaviour { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public enum TextureFormat
    {
        ARGB32,
        RGBA32
    }

    /// <summary>Size only: ReadPixels and Apply leave the texture blank.</summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class AudioClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length;
    }

    /// <summary>Records the state played and the parameters set; Rebind returns to the start.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The state last played, for the host to see which clip would run.</summary>
        public string playingState { get; private set; }

        public void Play(string stateName, int layer = -1) => playingState = stateName;
        public void Play(int stateNameHash, int layer = -1) => playingState = stateNameHash.ToString();
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        public void Rebind()
        {
            playingState = null;
            parameters.Clear();
        }
    }
}
