// Stand-in for Unity's UnityEngine.Material: a shader and the property values set on it, kept by name
// (color is "_Color", mainTexture "_MainTex"). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        int m_ValuesOwner;   // the instance id the dictionaries belong to; a shallow copy (Instantiate) takes its own

        Material Own()
        {
            if (m_ValuesOwner == GetInstanceID()) return this;
            m_Floats = new Dictionary<string, float>(m_Floats);
            m_Colors = new Dictionary<string, Color>(m_Colors);
            m_Textures = new Dictionary<string, Texture>(m_Textures);
            m_ValuesOwner = GetInstanceID();
            return this;
        }

        internal Material() { }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            Own();
            if (ReferenceEquals(source, null)) return;
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        /// <summary>
        /// True here only once a value of that name has been set; Unity's HasProperty answers from
        /// the properties the shader declares.
        /// </summary>
        public bool HasProperty(string name) => m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name);

        public void SetFloat(string name, float value) { Own().m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

        public void SetColor(string name, Color value) { Own().m_Colors[name] = value; }
        public Color GetColor(string name) { Color v; return m_Colors.TryGetValue(name, out v) ? v : Color.white; }

        public void SetTexture(string name, Texture value) { Own().m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture v; return m_Textures.TryGetValue(name, out v) ? v : null; }
    }
}
