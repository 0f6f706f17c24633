/*
 * Group item that also unloads its renderer's main texture when hidden. If no renderer is
 * assigned, it takes one from a CharacterAnimatorController.
 */
using UnityEngine;

namespace Culling
{
    public class CullingGroupItemWithUnload : CullingGroupItem
    {
        public Renderer _renderer;

        protected override void Start()
        {
            base.Start();
            // This runs after registration, so the group's first SetActive call may find no
            // renderer yet.
            if (_renderer == null)
            {
                CharacterSystem.CharacterAnimatorController character = GetComponent<CharacterSystem.CharacterAnimatorController>();
                if (character)
                {
                    _renderer = character.Renderer;
                }
            }
        }

        public override void SetActive(bool value)
        {
            base.SetActive(value);
            if (!value && _renderer)
            {
                Resources.UnloadAsset(_renderer.sharedMaterial.mainTexture);
            }
            else if (_renderer)
            {
                // Runs whenever a renderer exists and value is true, assigning the texture back to
                // the material.
                _renderer.sharedMaterial.mainTexture = _renderer.sharedMaterial.mainTexture;
            }
        }
    }
}
