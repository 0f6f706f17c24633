// Stand-in for Unity's UnityEngine.UI.BaseMeshEffect: a component that changes its Graphic's mesh in ModifyMesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        [System.NonSerialized] private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (ReferenceEquals(m_Graphic, null) || m_Graphic == null) m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (graphic != null) graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null) graphic.SetVerticesDirty();
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            if (graphic != null) graphic.SetVerticesDirty();
            base.OnDidApplyAnimationProperties();
        }

        /// <summary>
        /// Unity's class also has a virtual ModifyMesh(Mesh), which wraps the mesh and calls this;
        /// this stub has only this overload.
        /// </summary>
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
