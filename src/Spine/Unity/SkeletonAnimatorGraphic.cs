/*
 * Renders a Spine skeleton on a UI canvas with its pose driven by an Animator. InitializeAsync
 * hides the graphic and requests skeleton data, and the callback only sets a flag. The next Update
 * then runs OnInit, which builds the skeleton, binds the translator, replays queued SetTrigger and
 * SetSkin calls and fades the graphic in.
 */
using Spine;
using Spine.Unity;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [AddComponentMenu("Spine/SkeletonAnimatorGraphic (Unity UI Canvas)")]
    [RequireComponent(typeof(Animator))]
    public class SkeletonAnimatorGraphic : SkeletonGraphic
    {
        [SerializeField]
        protected SkeletonMecanim.MecanimTranslator translator;
        /// <summary>
        /// Material held aside while loading, so nothing draws with it until OnInit restores it.
        /// </summary>
        [NonSerialized] private Material m_TempMaterial;
        [NonSerialized] private Color m_TempColor;
        public float alphaTweenDuration = 0.33f;

        public SkeletonMecanim.MecanimTranslator Translator
        {
            get { return translator; }
        }
        bool m_CanInit;
        
        protected override void Awake()
        {
            if (!IsValid)
            {
                InitializeAsync(false);
            }
        }

        public void InitializeAsync(bool overwrite)
        {
            if (IsValid && ! overwrite)
            {
                return;
            }
            
            if (skeletonDataAsset == null)
            {
                return;
            }
            
            _onInited = false;
            
            m_TempMaterial = material;
            material = null;
            m_TempColor = color;
            // Zero alpha keeps the graphic invisible until OnInit tweens it back to 1.
            m_TempColor.a = 0;
            color = m_TempColor;
            
            skeletonDataAsset.GetSkeletonDataAsync(false, x =>
            {
                // The callback only raises this flag; the actual set-up waits for Update.
                m_CanInit = true;
            });
        }
        
        [ContextMenu("OnInit")]
        protected void OnInit()
        {
            _onInited = true;
            
            material = m_TempMaterial;
            UpdateMaterial();
            Initialize(false);
            UpdateMesh();
            Rebuild(UnityEngine.UI.CanvasUpdate.PreRender);
            
            if (translator == null)
            {
                translator = new SkeletonMecanim.MecanimTranslator();
            }
            
            animator = GetComponent<Animator>();
            translator.Initialize(animator, skeletonDataAsset);
            animator.Rebind();
            
            // The animator is assigned above before the queued actions run, so triggers queued
            // while it was null find it set.
            EventHelper.SafeCall(OnInitAction);
            // Cleared so each queued action runs once.
            OnInitAction = null;
            
            m_TempColor.a = 1;
            this.DOColor(m_TempColor, alphaTweenDuration);

            if (Application.isPlaying)
            {
                skeletonDataAsset.UnloadTextAsset();
            }
        }

        public override void Update()
        {
            if(m_CanInit)
            {
                 OnInit();
                 m_CanInit = false;
                 
                 // Returning here puts off the first translator.Apply until the next frame.
                 return;
            }
            
            if(!IsValid)
            {
                if (Application.isPlaying)
                {
                    color = m_TempColor;
                }

                return;
            }

            // The Animator's pose is written to the skeleton before the base update uses it.
            translator.Apply(skeleton);
            base.Update();
        }
        
        private Animator animator;
        
        public void SetTrigger(string name)
        {
            if (animator == null)
            {
                // Queued until OnInit, which sets animator and then invokes these actions.
                OnInitAction += () => animator.SetTrigger(name);
            }
            else
            {
                animator.SetTrigger(name);
            }
        }

        /// <summary>
        /// InitializeAsync clears this and OnInit sets it; while it is false, SetSkin queues its
        /// call.
        /// </summary>
        private bool _onInited = false;

        private Action OnInitAction;
        
        public void SetSkin(string skinName)
        {
            if (_onInited)
            {
                skeleton.SetSkin(skinName);
            }
            else
            {
                OnInitAction += ()=>skeleton.SetSkin(skinName);
            }
        }
    }
}
