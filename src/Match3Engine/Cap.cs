/*
 * Cap chip behaviour worth extra moves. On Awake it is set up as a locked, friable bonus chip of
 * type "FM" and cached on the field. When destroyed, it flies an effect toward the HUD moves label
 * and plays its crush animation. Once the flight has finished, it grants MovesCount extra moves.
 */
using UnityEngine;
using System.Collections;
using Match3Engine.ObjectPool;
using Match3Engine.Memento;
namespace Match3Engine 
{
		public class Cap : ChipBehaviour
		{
			public SpriteRenderer Sr;
			public int LockPower;
			public int MovesCount;
			public Sprite[] sprites;
			private Chip chip;
			private bool _matching;
			public virtual bool matching
			{
				get { return _matching; }
				set
				{
					if (value == _matching) return;
					_matching = value;
					chip.matching = _matching;
					if (_matching) SessionAssistant.main.matching++;
					else SessionAssistant.main.matching--;
				}
			}
		
			private void Awake()
			{
				if(!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
				chip = GetComponent<Chip>();
				chip.chipType = "FM";
				chip.LockMatch = true;
				chip.LockSwap = true;
				chip.LockReplace = true;
				chip.friable = true;
				chip.bonus = Chip.BonusType.Bonus;
				FieldAssistant.main.CacheItem(this);
			}
		
			private void OnDestroy()
			{
				matching = false;
				FieldAssistant.main.RemoveCachedItem(this);
			}

			public override Chip GetChip()
			{
				return chip;
			}

			/// <summary>
			/// The sprite index is MovesCount - 1, so MovesCount 3 shows sprites[2]. A count of
			/// zero, or one beyond the array, keeps the current sprite.
			/// </summary>
			public void Initialize()
			{
				if (MovesCount - 1 >= 0 && MovesCount - 1 < sprites.Length)
					Sr.sprite = sprites[MovesCount - 1];
			}
		
			private IEnumerator DestroyChipFunction(bool notify)
			{            
				if (chip.LockDestroy)
				{
					chip.destroing = false;
					yield break;
				}
		
				// Processing stays raised until the end, so the session counts as busy for the
				// whole flight and animation.
				SessionAssistant.main.processing++;
				matching = true;
				var targetPosition = HUDController.Instance.ProgressPanel.MovesCountLabel.transform.position;
				var flyChip = ContentAssistant.main.GetItem<FlyAnimation>("MoveCapCollectEffect", transform.position);
				var flyDuration = flyChip.FlyTo(new Vector3(targetPosition.x, targetPosition.y, 0), Vector3.one);
				var startFlyTime = Time.realtimeSinceStartup;
				var anim = GetComponent<Animation>();
				chip.animations.PlayDestroyAnimation(anim);
				AudioAssistant.Shot("ChipCrush");
				yield return new WaitForSeconds(0.1f);
				matching = false;
				chip.ParentRemove();

				var wait_anim = new WaitWhile(() => anim.isPlaying);
				yield return wait_anim;

				chip.artRootComponent.gameObject.SetActive(false);
				// Elapsed real time is scaled by timeScale and compared with flyDuration. For
				// example, a duration of 0.8 with 0.5 elapsed at scale 1 waits 0.3 more, so the
				// moves are granted when the effect arrives.
				if ((Time.realtimeSinceStartup - startFlyTime) * Time.timeScale < flyDuration)
					yield return new WaitForSeconds(flyDuration - (Time.realtimeSinceStartup - startFlyTime) * Time.timeScale);

				SessionAssistant.logic.ApplyGoods(new ExtraMoves() { Count = MovesCount });
				
				Destroy(gameObject);
				Destroy(flyChip.gameObject);
				SessionAssistant.main.processing--;
			}
		}
}
