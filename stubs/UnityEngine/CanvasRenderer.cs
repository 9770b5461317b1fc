// Stand-in for the Unity engine's CanvasRenderer (UnityEngine): holds the material it was given.
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private Material material;

        /// <summary>
        /// The texture is ignored here; Unity uses it as the main texture.
        /// </summary>
        public void SetMaterial(Material material, Texture texture)
        {
            this.material = material;
        }

        public Material GetMaterial()
        {
            return this.material;
        }
    }
}
