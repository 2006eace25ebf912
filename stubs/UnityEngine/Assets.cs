// Stand-in for UnityEngine's asset types (no rendering or sound): Sprite, Texture(2D), Material, Shader, AudioClip, Font, TextAsset, and Renderer/Camera components.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// These are always the four corners of the whole texture, unlike Unity, where uv gives the
        /// sprite mesh's coordinates within its texture or atlas.
        /// </summary>
        public Vector2[] uv => new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(1, 0) };
        internal Sprite() { }
        internal Sprite Blank() { texture = new Texture2D { name = name }; return this; }
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        /// <summary>
        /// Any name yields a new shader here, unlike Unity, where Shader.Find gives null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; color = source.color; name = source.name; foreach (var t in source.textures) textures[t.Key] = t.Value; }
        internal Material() { }
        public void SetTexture(string name, Texture value) => textures[name] = value;
    }

    public class ScriptableObject : Object { }

    public sealed class AudioClip : Object { }

    public sealed class Font : Object { }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material _material;
        public bool enabled = true;
        public Material material { get => _material ?? (_material = new Material(Shader.Find("Standard"))); set => _material = value; }
    }

    public sealed class TrailRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        public static Camera main => (Camera)EngineLoop.All(typeof(Camera)).FirstOrDefault(c => ((Camera)c).isActiveAndEnabled && ((Camera)c).tag == "MainCamera");
    }
}
