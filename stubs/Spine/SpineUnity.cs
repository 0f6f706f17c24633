// Stand-in for the Spine runtime's Unity components (namespace Spine.Unity): SkeletonDataAsset,
// SkeletonRenderer, SkeletonAnimation, SkeletonMecanim (with its MecanimTranslator), SkeletonGraphic,
// MeshGenerator and the SpineAnimation attribute. They hold their data and set up a Skeleton and an
// AnimationState from it; they draw and pose nothing.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;

        [NonSerialized] SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
                skeletonData = new SkeletonData(name, skeletonJSON != null ? skeletonJSON.text : null);
            return skeletonData;
        }

        // Builds the data and hands it to the callback (the build is quick here, so it is done at once).
        public void GetSkeletonDataAsync(bool quiet, Action<SkeletonData> onLoaded)
        {
            SkeletonData data = GetSkeletonData(quiet);
            if (onLoaded != null) onLoaded(data);
        }

        // The JSON text is no longer needed once the data is built.
        public void UnloadTextAsset()
        {
            GetSkeletonData(true);
            skeletonJSON = null;
        }
    }

    public class MeshGenerator
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public bool valid;
        [NonSerialized] public Skeleton skeleton;

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            skeleton = null;
            if (skeletonDataAsset == null) return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skeleton.SetSkin(initialSkinName);
            valid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        [NonSerialized] public AnimationState state;

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = valid ? new AnimationState(skeleton.Data) : null;
        }
    }

    public class SkeletonMecanim : SkeletonRenderer
    {
        [SerializeField] protected MecanimTranslator translator;

        // Passes the Animator's state on to the skeleton. Nothing is posed here, so Apply has no work.
        [Serializable]
        public class MecanimTranslator
        {
            [NonSerialized] public Animator animator;

            public void Initialize(Animator animator, SkeletonDataAsset skeletonDataAsset)
            {
                this.animator = animator;
                if (skeletonDataAsset != null) skeletonDataAsset.GetSkeletonData(true);
            }

            public void Apply(Skeleton skeleton)
            {
            }
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] protected Skeleton m_Skeleton;

        public Skeleton skeleton
        {
            get { return m_Skeleton; }
            set { m_Skeleton = value; }
        }

        public bool IsValid => m_Skeleton != null;

        protected override void Awake()
        {
            base.Awake();
            if (!IsValid && skeletonDataAsset != null) Initialize(false);
        }

        public virtual void Update()
        {
        }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite) return;
            m_Skeleton = null;
            if (skeletonDataAsset == null) return;
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;
            m_Skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") m_Skeleton.SetSkin(initialSkinName);
        }

        // Rebuilds the mesh from the skeleton; nothing is drawn here, so it only marks the graphic dirty.
        public void UpdateMesh()
        {
            if (IsValid) SetVerticesDirty();
        }
    }
}
