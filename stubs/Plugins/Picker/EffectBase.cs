// Stand-in for Picker.EffectBase of the UI picker package (not shipped with the scripts): the effect
// an EffectComponent below it hands its mesh to. The plainest real effect: it tints the vertices
// with its color.
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
    public class EffectBase : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>Multiplies each vertex colour by color (nothing while disabled).</summary>
        public virtual void ModifyMesh(VertexHelper vh)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            UIVertex vertex = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                Color c = vertex.color;
                vertex.color = new Color(c.r * color.r, c.g * color.g, c.b * color.b, c.a * color.a);
                vh.SetUIVertex(vertex, i);
            }
        }

        /// <summary>Rebuilds the meshes of the EffectComponents below, e.g. after color changed.</summary>
        public void SetDirty()
        {
            foreach (EffectComponent component in GetComponentsInChildren<EffectComponent>())
            {
                component.SetDirty();
            }
        }
    }
}
