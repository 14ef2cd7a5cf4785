// Stand-in for Unity's UI (UnityEngine.UI): Graphic, MaskableGraphic, Image, RawImage, Text, Mask, mesh helpers. State only; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Holds a mesh as vertex and index lists; Graphic.GenerateMesh fills one so mesh effects can be run and checked.
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null) m_Verts.AddRange(verts);
            if (indices != null) m_Indices.AddRange(indices);
        }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }
        public List<int> GetIndices() { return new List<int>(m_Indices); }
        public void Dispose() { Clear(); }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected BaseMeshEffect() { }

        private Graphic m_Graphic;
        protected Graphic graphic { get { return m_Graphic != null ? m_Graphic : (m_Graphic = GetComponent<Graphic>()); } }

        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private Material m_Material;
        private bool m_VerticesDirty = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { if (!m_Color.Equals(value)) { m_Color = value; SetVerticesDirty(); } }
        }
        public virtual Material material { get { return m_Material; } set { m_Material = value; SetMaterialDirty(); } }
        public virtual Material defaultMaterial { get { return null; } }
        public virtual Texture mainTexture { get { return null; } }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Always -1 here. In Unity this is the CanvasRenderer's absolute depth, which is -1 only
        /// while the graphic is not drawn.
        /// </summary>
        public int depth { get { return -1; } }
        // The colour a cross-fade ends on (Unity keeps this in the CanvasRenderer): the fade completes at once.
        public Color crossFadeColor { get; private set; } = Color.white;
        public bool verticesDirty { get { return m_VerticesDirty; } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetVerticesDirty() { m_VerticesDirty = true; }
        /// <summary>
        /// Unity's SetMaterialDirty and SetLayoutDirty queue the graphic for a canvas or layout
        /// rebuild. Both do nothing here, so only the vertex flag is tracked, and GenerateMesh
        /// clears it.
        /// </summary>
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild() { GenerateMesh(); }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color c = crossFadeColor;
            crossFadeColor = new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : c.a);
        }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = crossFadeColor;
            crossFadeColor = new Color(c.r, c.g, c.b, alpha);
        }

        /// <summary>
        /// Always false here. Unity's returns true for an active graphic unless a raycast filter on
        /// it or on a parent rejects the point.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return false; }

        // The mesh Unity would send to the renderer: OnPopulateMesh, then every enabled IMeshModifier on the object.
        public VertexHelper GenerateMesh()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (Component c in GetComponents<Component>())
            {
                if (c is IMeshModifier m && (!(c is Behaviour b) || b.enabled)) m.ModifyMesh(vh);
            }
            m_VerticesDirty = false;
            return vh;
        }

        // A quad over the rect: bottom-left, top-left, top-right, bottom-right.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            Color32 c = color;
            vh.AddVert(new Vector3(r.xMin, r.yMin, 0), c, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax, 0), c, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax, 0), c, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin, 0), c, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void OnEnable() { SetAllDirty(); }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
        public bool isMaskingGraphic { get; set; }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get; set; } = Type.Simple;
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        /// <summary>
        /// Always false here. Unity's is true when the sprite has a nonzero border.
        /// </summary>
        public bool hasBorder { get { return false; } }
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }

        /// <summary>
        /// Unity divides the sprite size by pixelsPerUnit and also sets anchorMax to anchorMin.
        /// Here the size is the sprite rect as is and the anchors are left alone, so sizeDelta
        /// equals the size only if the anchors already meet.
        /// </summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width : 0; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height : 0; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetAllDirty(); } } }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture { get { return m_Texture; } }

        /// <summary>
        /// Unity rounds each side to whole pixels and sets anchorMax to anchorMin. Neither is done
        /// here, so a 101 px wide texture with uvRect width 0.3 gives about 30.3 rather than 30.
        /// </summary>
        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null) return;
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        private string m_Text = string.Empty;
        private Font m_Font;
        private int m_FontSize = 14;

        public Text() { color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_Text == v) return;
                m_Text = v;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool alignByGeometry { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        /// <summary>
        /// Unity derives pixelsPerUnit from the canvas scale factor and returns the font material's
        /// texture as mainTexture. Here they are fixed at 1 and null.
        /// </summary>
        public float pixelsPerUnit { get { return 1f; } }
        public override Texture mainTexture { get { return null; } }

        // The text as shown: rich-text tags such as <color=red> or </b> are removed when rich text is on.
        public string visibleText
        {
            get { return supportRichText ? StripTags(m_Text) : m_Text; }
        }

        internal static string StripTags(string s)
        {
            if (s.IndexOf('<') < 0) return s;
            StringBuilder sb = new StringBuilder(s.Length);
            int i = 0;
            while (i < s.Length)
            {
                int close = s[i] == '<' ? s.IndexOf('>', i + 1) : -1;
                if (close > i + 1 && IsTag(s.Substring(i + 1, close - i - 1))) { i = close + 1; continue; }
                sb.Append(s[i++]);
            }
            return sb.ToString();
        }

        private static bool IsTag(string inner)
        {
            string n = inner.TrimStart('/').Split('=')[0].Trim().ToLowerInvariant();
            return n == "b" || n == "i" || n == "size" || n == "color" || n == "material" || n == "quad";
        }

        // Rough metrics (no font is rasterised): each character is half the font size wide, each line 1.15 font sizes high.
        internal static float MeasureWidth(string s, int size)
        {
            int longest = 0;
            foreach (string line in s.Split('\n')) longest = Math.Max(longest, line.Length);
            return longest * size * 0.5f;
        }
        internal static float MeasureHeight(string s, int size, float spacing)
        {
            if (s.Length == 0) return 0;
            int lines = s.Split('\n').Length;
            return size * (1f + (lines - 1) * spacing) * 1.15f;
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return MeasureWidth(visibleText, m_FontSize); } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return MeasureHeight(visibleText, m_FontSize, lineSpacing); } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
    }

    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}
