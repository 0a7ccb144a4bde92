/*
 * A UI mesh effect that hands its mesh changes to the nearest EffectBase above it in the
 * hierarchy. That parent is looked up again when the transform's parent changes and on each
 * default SetDirty call, and then the graphic is marked for a vertex rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
  [RequireComponent(typeof(RectTransform))]
  public class EffectComponent : BaseMeshEffect
  {
    EffectBase m_EffectParent;

    public void SetParent(EffectBase parent)
    {
      m_EffectParent = parent;
    }

    protected override void OnTransformParentChanged()
    {
      base.OnTransformParentChanged();
      SetParent(GetComponentInParent<EffectBase>());
    }

    public override void ModifyMesh(VertexHelper vh)
    {
      if (!IsActive())
      {
        return;
      }

      // With no EffectBase ancestor, the mesh is left unchanged.
      if(m_EffectParent != null)
      {
        m_EffectParent.ModifyMesh(vh);
      }
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      SetDirty();
    }

    protected override void OnDisable()
    {
      SetDirty();
      base.OnDisable();
    }

    /// <summary>
    /// Pass false to keep the current parent and only request a vertex rebuild.
    /// </summary>
    public void SetDirty(bool updateParent = true)
    {
      if(updateParent)
      {
        SetParent(GetComponentInParent<EffectBase>());
      }
      graphic.SetVerticesDirty();
    }
  }
}
