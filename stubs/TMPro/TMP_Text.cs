// Stand-in for TextMesh Pro's TMP_Text (and TextMeshProUGUI / TextMeshPro): holds its text and settings. Nothing is
// drawn; the preferred and rendered sizes are estimated from the visible characters and the font size (half an em per
// character plus spacing, one line height per line).
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] [TextArea(5, 10)] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableVertexGradient;
        [SerializeField] protected VertexGradient m_fontColorGradient = new VertexGradient(Color.white);
        [SerializeField] protected TMP_ColorGradient m_fontColorGradientPreset;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected float m_wordSpacing;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected Vector4 m_margin = Vector4.zero;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] protected float m_outlineWidth;

        protected bool m_havePropertiesChanged;

        private static readonly Regex s_Tags = new Regex("<[^<>]*>", RegexOptions.Compiled);

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value ?? string.Empty;
                OnTextPropertyChanged();
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, float arg0)
        {
            text = FormatArgs(sourceText, new[] { arg0 });
        }

        public void SetText(string sourceText, float arg0, float arg1)
        {
            text = FormatArgs(sourceText, new[] { arg0, arg1 });
        }

        public void SetText(string sourceText, float arg0, float arg1, float arg2)
        {
            text = FormatArgs(sourceText, new[] { arg0, arg1, arg2 });
        }

        public void SetText(StringBuilder sourceText)
        {
            text = sourceText == null ? string.Empty : sourceText.ToString();
        }

        // TextMesh Pro's placeholders: {n} is argument n, {n:d} the same with d decimals.
        private static string FormatArgs(string source, float[] args)
        {
            if (source == null) return string.Empty;
            return Regex.Replace(source, @"\{(\d)(?::(\d))?\}", m =>
            {
                int index = m.Groups[1].Value[0] - '0';
                if (index >= args.Length) return m.Value;
                int decimals = m.Groups[2].Success ? m.Groups[2].Value[0] - '0' : 0;
                return args[index].ToString("F" + decimals, CultureInfo.InvariantCulture);
            });
        }

        protected void OnTextPropertyChanged()
        {
            m_havePropertiesChanged = true;
            SetVerticesDirty();
            SetLayoutDirty();
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set
            {
                if (m_fontAsset == value) return;
                m_fontAsset = value;
                OnTextPropertyChanged();
            }
        }

        public virtual Material fontSharedMaterial
        {
            get { return m_sharedMaterial != null ? m_sharedMaterial : (m_fontAsset != null ? m_fontAsset.material : null); }
            set
            {
                if (m_sharedMaterial == value) return;
                m_sharedMaterial = value;
                m_havePropertiesChanged = true;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// TextMesh Pro's fontMaterial hands back a per-object copy of the material, creating it on
        /// first use; here it is the shared material itself, so changing it changes every text that
        /// shares it.
        /// </summary>
        public virtual Material fontMaterial
        {
            get { return fontSharedMaterial; }
            set { fontSharedMaterial = value; }
        }

        public override Material material
        {
            get { return fontSharedMaterial; }
            set { fontSharedMaterial = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                var c = color;
                c.a = value;
                color = c;
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { if (m_fontSize == value) return; m_fontSize = value; OnTextPropertyChanged(); }
        }

        public float fontSizeMin
        {
            get { return m_fontSizeMin; }
            set { if (m_fontSizeMin == value) return; m_fontSizeMin = value; OnTextPropertyChanged(); }
        }

        public float fontSizeMax
        {
            get { return m_fontSizeMax; }
            set { if (m_fontSizeMax == value) return; m_fontSizeMax = value; OnTextPropertyChanged(); }
        }

        /// <summary>
        /// Auto-sizing is only stored: the measured sizes always use fontSize, whereas TextMesh Pro
        /// picks a size between fontSizeMin and fontSizeMax that fits the rectangle.
        /// </summary>
        public bool enableAutoSizing
        {
            get { return m_enableAutoSizing; }
            set { if (m_enableAutoSizing == value) return; m_enableAutoSizing = value; OnTextPropertyChanged(); }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { if (m_fontStyle == value) return; m_fontStyle = value; OnTextPropertyChanged(); }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { if (m_textAlignment == value) return; m_textAlignment = value; OnTextPropertyChanged(); }
        }

        public bool enableVertexGradient
        {
            get { return m_enableVertexGradient; }
            set { if (m_enableVertexGradient == value) return; m_enableVertexGradient = value; OnTextPropertyChanged(); }
        }

        public VertexGradient colorGradient
        {
            get { return m_fontColorGradient; }
            set { m_fontColorGradient = value; OnTextPropertyChanged(); }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set { m_fontColorGradientPreset = value; OnTextPropertyChanged(); }
        }

        public bool richText
        {
            get { return m_isRichText; }
            set { if (m_isRichText == value) return; m_isRichText = value; OnTextPropertyChanged(); }
        }

        public bool enableWordWrapping
        {
            get { return m_enableWordWrapping; }
            set { if (m_enableWordWrapping == value) return; m_enableWordWrapping = value; OnTextPropertyChanged(); }
        }

        public TextOverflowModes overflowMode
        {
            get { return m_overflowMode; }
            set { if (m_overflowMode == value) return; m_overflowMode = value; OnTextPropertyChanged(); }
        }

        public float characterSpacing
        {
            get { return m_characterSpacing; }
            set { if (m_characterSpacing == value) return; m_characterSpacing = value; OnTextPropertyChanged(); }
        }

        public float wordSpacing
        {
            get { return m_wordSpacing; }
            set { if (m_wordSpacing == value) return; m_wordSpacing = value; OnTextPropertyChanged(); }
        }

        public float lineSpacing
        {
            get { return m_lineSpacing; }
            set { if (m_lineSpacing == value) return; m_lineSpacing = value; OnTextPropertyChanged(); }
        }

        public Vector4 margin
        {
            get { return m_margin; }
            set { if (m_margin == value) return; m_margin = value; OnTextPropertyChanged(); }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { if (m_maxVisibleCharacters == value) return; m_maxVisibleCharacters = value; m_havePropertiesChanged = true; SetVerticesDirty(); }
        }

        public Color32 outlineColor
        {
            get { return m_outlineColor; }
            set { m_outlineColor = value; m_havePropertiesChanged = true; SetVerticesDirty(); }
        }

        public float outlineWidth
        {
            get { return m_outlineWidth; }
            set { if (m_outlineWidth == value) return; m_outlineWidth = value; m_havePropertiesChanged = true; SetVerticesDirty(); }
        }

        public bool havePropertiesChanged
        {
            get { return m_havePropertiesChanged; }
            set { m_havePropertiesChanged = value; if (value) SetVerticesDirty(); }
        }

        // The text as shown: rich-text tags removed when rich text is on.
        protected string VisibleText
        {
            get
            {
                string s = m_text ?? string.Empty;
                return m_isRichText ? s_Tags.Replace(s, string.Empty) : s;
            }
        }

        private float LineHeight(float size)
        {
            return size * (1f + m_lineSpacing / 100f);
        }

        private float LineWidth(string line, float size)
        {
            if (line.Length == 0) return 0f;
            int spaces = 0;
            foreach (char c in line) if (c == ' ') spaces++;
            float em = size / 100f;
            return line.Length * size * 0.5f + (line.Length - 1) * m_characterSpacing * em + spaces * m_wordSpacing * em;
        }

        // Width and height the text would take unwrapped (explicit line breaks only), at the current font size.
        private Vector2 MeasureStandIn(string visible, float size)
        {
            var lines = visible.Split('\n');
            float width = 0f;
            foreach (var line in lines) width = Mathf.Max(width, LineWidth(line, size));
            float height = visible.Length == 0 ? 0f : lines.Length * LineHeight(size);
            return new Vector2(width + m_margin.x + m_margin.z, height + m_margin.y + m_margin.w);
        }

        public float preferredWidth { get { return MeasureStandIn(VisibleText, m_fontSize).x; } }

        public float preferredHeight { get { return MeasureStandIn(VisibleText, m_fontSize).y; } }

        public Vector2 GetPreferredValues()
        {
            return MeasureStandIn(VisibleText, m_fontSize);
        }

        public Vector2 GetPreferredValues(string text)
        {
            string visible = text ?? string.Empty;
            if (m_isRichText) visible = s_Tags.Replace(visible, string.Empty);
            return MeasureStandIn(visible, m_fontSize);
        }

        /// <summary>
        /// Wrapping is estimated as rows = ceil(unwrapped width / width), not at word breaks as
        /// TextMesh Pro does: ten characters at size 36 measure 180 wide, so at width 100 this
        /// gives two rows and twice the line height, 72 with no spacing or margins.
        /// </summary>
        public Vector2 GetPreferredValues(float width, float height)
        {
            var size = MeasureStandIn(VisibleText, m_fontSize);
            if (m_enableWordWrapping && width > 0f && size.x > width)
            {
                float rows = Mathf.Ceil(size.x / width);
                return new Vector2(width, size.y * rows);
            }
            return size;
        }

        public float renderedWidth
        {
            get { return Mathf.Min(preferredWidth, rectTransform != null ? rectTransform.rect.width : preferredWidth); }
        }

        public float renderedHeight
        {
            get { return Mathf.Min(preferredHeight, rectTransform != null ? rectTransform.rect.height : preferredHeight); }
        }

        public bool isTextOverflowing
        {
            get
            {
                if (rectTransform == null) return false;
                var r = rectTransform.rect;
                var size = GetPreferredValues(r.width, r.height);
                return size.y > r.height + 0.01f || (!m_enableWordWrapping && size.x > r.width + 0.01f);
            }
        }

        /// <summary>
        /// Only clears the changed flag: TextMesh Pro rebuilds the mesh and text layout here, but
        /// this stub has none to build.
        /// </summary>
        public void ForceMeshUpdate()
        {
            m_havePropertiesChanged = false;
        }

        public void ForceMeshUpdate(bool ignoreActiveState)
        {
            m_havePropertiesChanged = false;
        }

        // No glyphs are made: the text has no mesh.
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
            m_havePropertiesChanged = false;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshPro : TMP_Text
    {
        /// <summary>
        /// Stored values only; in TextMesh Pro these forward to the renderer's sorting order and
        /// layer, which this stub never touches.
        /// </summary>
        public int sortingOrder { get; set; }

        public int sortingLayerID { get; set; }
    }
}
