/*
 * Base component for scene characters: it caches the animator controller, movement controller and
 * transform in Awake, and points those controllers' renderer references at the chosen skin. When
 * movement reports no path, the current AI stage is broken. On destruction it unsubscribes from
 * movement and raises OnRemoveCharacter once, then drops all its handlers.
 */
using System;
using UnityEngine;

namespace CharacterSystem
{
    [RequireComponent(typeof(CharacterAnimatorController))]
    public class BaseCharacter : MonoBehaviour
    {
        public event Action<BaseCharacter> OnRemoveCharacter;

        public string characterName;

        public Vector3 dialogueOffset;

        public CharacterAnimatorController AnimController;
        public MovementController MovementController;
        public MainCharacterAI CharacterAI;

        public CharacterLoader loader;
        public CharacterSkinManager skinManager;

        /// <summary>
        /// GetPosition and GetRotation return Vector3.zero while this is null, which with Unity's
        /// == also covers a destroyed transform.
        /// </summary>
        private Transform _transform;

        protected virtual void Awake()
        {
            AnimController = GetComponent<CharacterAnimatorController>();
            MovementController = GetComponent<MovementController>();
            _transform = transform;

            if (MovementController)
            {
                // Paired with the removal in OnDestroy, so a movement controller that outlives
                // this character no longer calls back into it.
                MovementController.OnCantFindPath += OnCantFindPath;
            }
        }

        protected virtual void OnDestroy()
        {
            if (MovementController)
            {
                MovementController.OnCantFindPath -= OnCantFindPath;
            }

            if (OnRemoveCharacter != null)
            {
                OnRemoveCharacter(this);
                OnRemoveCharacter = null;
            }
        }

        public void SetDefaultSkin()
        {
            // TrySetDefaultSkin has already activated the skin; this step only updates the
            // renderer references held by the controllers.
            if (skinManager.TrySetDefaultSkin(out var skin))
                SetSkin(skin);
        }

        public void SetSkin(string skinName)
        {
            if (string.IsNullOrEmpty(skinName))
                return;

            // For an unknown name the skin manager falls back to the current skin, so the result
            // may differ from skinName.
            CharacterSkinManager.CharacterSkin skin = skinManager.SetSkin(skinName);            

            SetSkin(skin);
        }

        public void SetSkin(CharacterSkinManager.CharacterSkin skin)
        {
            // Only slot 0 of the extra-speed renderer list is replaced, and only when that feature
            // is in use.
            if(MovementController.extraSpeedMovement.useExtraSpeedMovement)
                MovementController.extraSpeedMovement.renderers[0] = skin.skin;

            if (AnimController)
            {
                AnimController.Renderer = skin.skin;
            }
        }

        public void OnCantFindPath()
        {
            if (CharacterAI)
            {
                CharacterAI.BreakStage();
            }
        }

        public Vector3 GetPosition()
        {
            if (_transform == null)
                return Vector3.zero;

            return _transform.position;
        }

        public Vector3 GetRotation()
        {
            if (_transform == null)
                return Vector3.zero;

            return _transform.eulerAngles;
        }

        public void SetPosition(Vector3 pos)
        {
            _transform.position = pos;
        }

        public void SetRotation(Vector3 rot)
        {
            _transform.rotation = Quaternion.Euler(rot);
        }

        public void InstantiateEmotion(string effectName)
        {
            var database = MonoSingleton<GameController>.Instance.CharactersDataBase.emotionDataBase;
            var effectPrefab = database.GetAsset(effectName);
            if (effectPrefab == null) return;

            // The effect is parented to the character and then shifted by dialogueOffset in world
            // space.
            var effectGo = Instantiate(effectPrefab, transform);
            effectGo.transform.position += dialogueOffset;
        }
    }
}
