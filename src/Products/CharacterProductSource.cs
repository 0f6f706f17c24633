/*
 * Character reward source: granting spawns a named character at a configured position, fetches it
 * back by name, makes sure it is active, can turn it to a configured facing, and adds it to
 * StorageController's character cache. While ActionManager is running, the character's AI is
 * paused and it ignores waypoints. The count is ignored and the balance is always 0.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/CharacterSource")]
	public class CharacterProductSource : ProductSource
	{
		#region Fields
		[SerializeField] protected string characterName;
		[SerializeField] protected Vector3 characterPosition;
		[SerializeField] protected bool applyStartDirection;
		[SerializeField][Tooltip("-1 - current\n0 - S\n1 - SW\n2 - W\n3 - NW\n4 - N\n5 - NE\n6 - E\n7 - SE")] protected int startDirection;
		[SerializeField][Tooltip("Immediate rotate to startDirection")] protected bool immediate;
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		#endregion


		#region Methods
		public override UIBaseProduct GetUI()
		{
			GameObject _SourcePrefabTyped = m_Prefab.GetSource();
			if (_SourcePrefabTyped)
				return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

			GameObject _ObjInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, m_Prefab.name);
			return _ObjInManager ? _ObjInManager.GetComponent<UIBaseProduct>() : null;
		}

		#region Properties
		public string CharacterName => characterName;
		#endregion

		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.CreateCharacterInScene(characterName, characterPosition, Vector3.zero, true);

			// If the character cannot be found after creation, the remaining steps are skipped,
			// including the cache entry.
			CharacterSystem.BaseCharacter character = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName, true);
			if (character == null)
				return;

            if (!character.isActiveAndEnabled)
            {
                character.gameObject.SetActive(true);
            }
			// Facing is applied only when applyStartDirection is set; immediate chooses the
			// instant turn over SetDirection.
			if (applyStartDirection)
            {
                if (immediate)
                {
                	character.MovementController.SetDirectionImmediate(startDirection);
                }
                else
                {
                	character.MovementController.SetDirection(startDirection);
                }
            }
			var ai = character.CharacterAI;
			// A character without AI, or one spawned while ActionManager is idle, keeps its normal
			// behaviour.
			if (ai != null && ActionManager.Instance.IsRunning)
			{
				ai.Pause(true);
				character.MovementController.SetIgnoreWaypoints(true);
			}

			StorageController.Instance.AddCharactersInCache(character);
		}

		public override bool CanBeDone()
		{
			return base.CanBeDone();
		}

		public override int GetProductBalance() => 0;

		#endregion
	} 
}
