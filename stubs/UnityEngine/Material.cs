// Stand-in for the Unity engine's Material and Shader (UnityEngine): named properties are kept; nothing is drawn.
using System.Collections.Generic;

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
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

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
            this.colors = new Dictionary<string, Color>(source.colors);
            this.floats = new Dictionary<string, float>(source.floats);
        }

        public Shader shader { get; set; }

        public void SetColor(string name, Color value)
        {
            this.colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return this.colors.TryGetValue(name, out Color value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string name, float value)
        {
            this.floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return this.floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void SetInt(string name, int value)
        {
            this.floats[name] = value;
        }

        public int GetInt(string name)
        {
            return (int)this.GetFloat(name);
        }
    }
}
