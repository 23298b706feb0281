// Part of the Unity engine stand-in: plain holders for what Unity would draw (no renderer), and editor-only calls as no-ops.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, unlike Unity, which returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored, so this texture has no size or pixels.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// All arguments are ignored, unlike Unity, where the sprite shows that rect of the texture
        /// around the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader { get; }
        public Color color = Color.white;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            color = source.color;
            foreach (KeyValuePair<string, object> p in source.properties) properties[p.Key] = p.Value;
        }

        public void SetTexture(string name, Texture value) { properties[name] = value; }

        public void SetFloat(string name, float value) { properties[name] = value; }
    }

    public class Mesh : Object
    {
        readonly Vector2[][] channels = { new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0], new Vector2[0] };

        public Vector2[] uv { get { return channels[0]; } set { channels[0] = value; } }
        public Vector2[] uv2 { get { return channels[1]; } set { channels[1] = value; } }
        public Vector2[] uv3 { get { return channels[2]; } set { channels[2] = value; } }
        public Vector2[] uv4 { get { return channels[3]; } set { channels[3] = value; } }
        public Vector2[] uv5 { get { return channels[4]; } set { channels[4] = value; } }
        public Vector2[] uv6 { get { return channels[5]; } set { channels[5] = value; } }
        public Vector2[] uv7 { get { return channels[6]; } set { channels[6] = value; } }
        public Vector2[] uv8 { get { return channels[7]; } set { channels[7] = value; } }

        public void SetUVs(int channel, List<Vector2> uvs) { channels[channel] = uvs.ToArray(); }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool ownMesh;

        /// <summary>This filter's own copy of its mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownMesh && sharedMesh)
                {
                    Mesh copy = new Mesh { name = sharedMesh.name + " Instance" };
                    for (int i = 0; i < 8; i++) copy.SetUVs(i, new List<Vector2>(Channel(sharedMesh, i)));
                    sharedMesh = copy;
                    ownMesh = true;
                }
                return sharedMesh;
            }
        }

        static Vector2[] Channel(Mesh m, int i)
        {
            switch (i)
            {
                case 0: return m.uv;
                case 1: return m.uv2;
                case 2: return m.uv3;
                case 3: return m.uv4;
                case 4: return m.uv5;
                case 5: return m.uv6;
                case 6: return m.uv7;
                default: return m.uv8;
            }
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>This renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
    }

    public class Animator : Behaviour
    {
        internal readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] Color startColor = Color.white;
        bool stopped;

        public MainModule main { get { return new MainModule(this); } }

        public void Stop() { stopped = true; }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value.color; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color) { this.color = color; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    public static class Resources
    {
        /// <summary>Text assets from the Resources folder beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only a TextAsset loads, from a .txt file under Resources beside the program, and any
            // other type gives null. Unity loads any asset type and also reads other text
            // extensions such as .json or .bytes.
            string file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", path + ".txt");
            if (typeof(T) != typeof(TextAsset) || !System.IO.File.Exists(file)) return null;
            return new TextAsset(System.IO.File.ReadAllText(file)) { name = path } as T;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        /// <summary>
        /// Draws nothing, while Unity draws a cube in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Does nothing, while Unity combines the meshes under these objects for static batching.
        /// </summary>
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
    }
}
