/*
 * A `Jelly` subtype whose slot ignores explosions while it holds any of a long list of chip kinds,
 * chip abilities, a block or honey; otherwise `Jelly` handles them. `JellyCrush` spawns a crush
 * effect and lowers `level`. At level 1 it fades, waits for the animation, reports a collection
 * and destroys itself. At higher levels it swaps the sprite and plays a crack sound. `OnExplode`,
 * and a rainbow chip destroyed in its own slot, start the crush directly.
 */
using System.Collections;

using static Match3Engine.Core.Ability.Interact;
using Match3Engine.Abilities;
using UnityEngine;

namespace Match3Engine
{
	public class SteelPlate : Jelly
	{
		/// <summary>
		/// Returning false leaves the plate untouched; chip checks run before the block and honey
		/// checks.
		/// </summary>
		public override bool ProcessExplodeIn(ExplosionInfo info)
		{
			Chip tempChip = slot.GetChip();
			if (tempChip != null) 
			{
				if (tempChip.GetComponent<ColorBottle>() != null)
					return false;
				if (tempChip.GetAbility<IceAbility>() != null)
					return false;
                if (tempChip is BlockChip || tempChip is MushroomChip || tempChip is IceMushroom || tempChip is GroundComposite ||
                    tempChip is RainbowChip || tempChip is SwapRocket)
                    return false;
                if (tempChip.GetAbility<LockAbility>() != null)
                    return false;
                if (tempChip is ColoredItem)
                    return false;
                if (tempChip is ToyBox)
                    return false;
                if (tempChip is StatueChip)
                    return false;
                if (tempChip.GetComponent<HiddenAnimalBlockChip>() != null) 
                {
                    return false;	
                }
                if (tempChip is Lawnmower)
                    return false;
                if (tempChip.GetAbility<IceChestnutAbility>() != null)
                    return false;
                if (tempChip is ColoredUmbrella)
                    return false;
                if (tempChip is PlateFruits)
                    return false;
                if (tempChip is Hazelnut)
                    return false;
                if (tempChip is AutoFeeder)
                    return false;
                if (tempChip is ColorBox || tempChip is ExplodingBox)
                    return false;
            }

            if (slot.GetBlock() != null || slot.GetAbility<HoneyAbility>() != null)
            {
                return false;
            }

			return base.ProcessExplodeIn(info);
		}

		public void OnExplode()
		{
			StartCoroutine(JellyCrush());
		}

		protected override IEnumerator JellyCrush()
		{
			if(level <= 0) yield break;

			GameObject o;
			
			// The last layer uses a different crush effect item than the higher layers.
			if (level == 1)
				o = ContentAssistant.main.GetItem("JellyCrush"); 
			else
				o = ContentAssistant.main.GetItem("JellyCrush1");

			o.transform.position = this.transform.position;

			if (level == 1) 
			{
				level--;
				
				Animation anim = this.GetComponent<Animation>();
				anim.Play("GrassFadeOut");
				
                AudioAssistant.Shot("steel_plate_break");

				// Collection and destruction wait until the fade animation stops playing, so the
				// fade stays visible.
				WaitWhile wait = new WaitWhile(delegate()
					{
						return anim.isPlaying;
					});
				yield return wait;

                CollectItemData data = new CollectItemData();
                data.id = 0x402;
                data.item = this.transform;
                data.simple = true;
                SessionAssistant.logic.Collect(data);

				Destroy(this.gameObject);			
			}
			else
			{
				level--;
				// After the decrement `level` is at least 1. For example, level 3 becomes 2 and
				// shows `sprites[1]`.
				sr.sprite = sprites[level - 1];

				AudioAssistant.Shot("steel_plate_crack");
			}
		}
		
		public override void OnChipDestroy(Slot targetSlot)
		{
			if(targetSlot.GetChip() == null) return;

			// Reacts only when the destroyed chip is a rainbow chip in this plate's own slot; an
			// empty slot is ignored.
			if(targetSlot == slot && slot.GetChip().GetComponent<RainbowChip>() != null) {
				StartCoroutine(JellyCrush());
            }
        }
  }
}
