// Stand-in for Unity's UnityEngine.Renderer: the base of the renderers. Holds its materials, sorting layer and
// order and an enabled flag; draws nothing. Reading material/materials gives the renderer its own copies of
// the shared materials the first time, as Unity does. It counts as visible while enabled and active.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        bool m_OwnMaterials;
        bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null;
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
                m_OwnMaterials = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_SharedMaterials.Clone();
            set { m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone(); m_OwnMaterials = false; }
        }

        public Material material
        {
            get
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                OwnMaterials();
                return m_SharedMaterials[0];
            }
            set { sharedMaterial = value; m_OwnMaterials = true; }
        }

        public Material[] materials
        {
            get { OwnMaterials(); return (Material[])m_SharedMaterials.Clone(); }
            set { sharedMaterials = value; m_OwnMaterials = true; }
        }

        void OwnMaterials()
        {
            if (m_OwnMaterials) return;
            for (var i = 0; i < m_SharedMaterials.Length; i++)
            {
                var shared = m_SharedMaterials[i];
                m_SharedMaterials[i] = shared ? new Material(shared) { name = shared.name + " (Instance)" } : new Material((Shader)null);
            }
            m_OwnMaterials = true;
        }
    }
}
