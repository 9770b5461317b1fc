// Stand-in for the Unity engine's Material and Shader (UnityEngine): nothing is drawn, so property values are not kept.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // A missing source asset gives a blank material, as missing art does elsewhere.
        public Material(Material source)
        {
            if (source == null) return;
            this.name = source.name;
            this.shader = source.shader;
        }

        public Shader shader { get; }

        public void SetColor(string name, Color value)
        {
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetInt(string name, int value)
        {
        }
    }
}
