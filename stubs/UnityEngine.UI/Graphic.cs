// Stand-in for Unity UI's Graphic and MaskableGraphic (UnityEngine.UI): colour and material holders; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public static Material defaultGraphicMaterial { get; } = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };

        private Material m_Material;

        /// <summary>
        /// Only stored here; Unity also marks the graphic to be redrawn when it changes.
        /// </summary>
        public Color color { get; set; } = Color.white;

        public virtual Material material
        {
            get { return this.m_Material != null ? this.m_Material : defaultGraphicMaterial; }
            set { this.m_Material = value; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }
}
