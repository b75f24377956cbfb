// Part of the engine stand-in: asset types (TextAsset, AudioClip, Texture, Texture2D, Sprite, Material,
// ScriptableObject). They carry no data beyond what the scripts read; the scene builder makes them.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip() { }
    }

    public class Texture : Object
    {
        public int width, height;
        public Texture() { }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Sprite() { }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Material() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
        // A field-by-field copy, for components that must not share one instance (Animator states).
        internal ScriptableObject Copy() => (ScriptableObject)MemberwiseClone();
    }
}
