// Stand-in for Unity's API: UnityEngine.UI Graphic, MaskableGraphic, the mesh modifier types (IMeshModifier,
// BaseMeshEffect) and VertexHelper/UIVertex. Nothing is drawn: a graphic's mesh is one quad in its colour,
// rebuilt at once when marked dirty and passed through each mesh modifier on its object; the result stays
// readable (meshVertices, vertexColors: stand-in members) for the player's screen and the tests.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount
        {
            get { return m_Verts.Count; }
        }

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Verts[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Verts[i] = vertex;
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddVert(UIVertex v)
        {
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        internal UIVertex[] ToArray()
        {
            return m_Verts.ToArray();
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        [System.NonSerialized]
        private UIVertex[] m_Mesh = new UIVertex[0];

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        // Stand-in: the vertices of the last rebuilt mesh, after the mesh modifiers.
        public IReadOnlyList<UIVertex> meshVertices
        {
            get { return m_Mesh ?? new UIVertex[0]; }
        }

        // Stand-in: the colours of those vertices (as Color; a vertex keeps its colour in bytes, as in Unity).
        public IReadOnlyList<Color> vertexColors
        {
            get
            {
                List<Color> colors = new List<Color>();
                foreach (UIVertex v in meshVertices)
                {
                    colors.Add(v.color);
                }
                return colors;
            }
        }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
        }

        // Unity rebuilds a dirty graphic before the frame is drawn; with nothing drawn, it is rebuilt here and now.
        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (Component c in GetComponents<Component>())
            {
                IMeshModifier modifier = c as IMeshModifier;
                if (modifier != null)
                {
                    modifier.ModifyMesh(vh);
                }
            }
            m_Mesh = vh.ToArray();
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y, 0f), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.x, r.y + r.height, 0f), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height, 0f), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.x + r.width, r.y, 0f), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            SetAllDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        [System.NonSerialized]
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                {
                    m_Graphic = GetComponent<Graphic>();
                }
                return m_Graphic;
            }
        }

        public abstract void ModifyMesh(VertexHelper vh);

        protected override void OnEnable()
        {
            base.OnEnable();
            SetGraphicDirty();
        }

        protected override void OnDisable()
        {
            SetGraphicDirty();
            base.OnDisable();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            SetGraphicDirty();
        }

        private void SetGraphicDirty()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }
    }
}
