/*
 * Keeps Firework items on the field topped up to a configured maximum. When fewer than the maximum
 * exist, Update adds extra chip 11 to ChipSet with the configured chance and subscribes to every
 * slot generator's OnChipGenerated. ChipGenerationHandler removes that chip and unsubscribes once
 * the count reaches the maximum. The _waitForGeneration flag blocks repeated subscription between
 * these two points.
 */
using Match3Engine.Abilities;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
	public class FireworkMiniLogic : LevelMiniLogic
	{
		private int _bornChance;
		private int _maxOnField;
		private bool _waitForGeneration;

		private List<MonoBehaviour> _fireworks;
		private List<MonoBehaviour> specialSlotGenerator;

		public override void Initialize(Match3Level.FieldData fd)
		{
			base.Initialize(fd);
			_complete = true;

			_bornChance = fd.cornSettings.chance;
			_maxOnField = fd.cornSettings.max;
			_fireworks = FieldAssistant.main.ForceCachedItemsList(typeof(Firework));
			specialSlotGenerator = FieldAssistant.main.GetCachedItems(typeof(SpecialSlotGenerationAbility));
		}

		public override void ResetAll()
		{
			base.ResetAll();

			_bornChance = 0;
			_maxOnField = 0;
		}

		private void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
		{
			// This runs on each generated chip; while fireworks are still below the maximum, the
			// chip stays in the set and the subscriptions remain.
			if (_waitForGeneration && _fireworks.Count >= _maxOnField)
			{
				ChipSet.RemoveChip(11);
				foreach (var slotGenerate in FieldAssistant.main.allSlotGenerators)
				{
					slotGenerate.OnChipGenerated -= ChipGenerationHandler;
				}
				if (specialSlotGenerator != null)
				{
					foreach (SpecialSlotGenerationAbility gen in specialSlotGenerator)
					{
						gen.OnChipGenerated -= ChipGenerationHandler;
					}
				}
				_waitForGeneration = false;
			}
		}

		private void Update()
		{
			// With _maxOnField at 0, as after ResetAll, Count is never below it, so nothing is
			// subscribed.
			if (_fireworks.Count < _maxOnField && !_waitForGeneration)
			{
				_waitForGeneration = true;
				if (ChipSet.HasChip(11) == false)
				{
					ChipSet.AddExtraChip(11, _bornChance);
				}
				foreach (SlotGenerator slotGenerate in FieldAssistant.main.allSlotGenerators)
				{
					slotGenerate.OnChipGenerated += ChipGenerationHandler;
				}
				if (specialSlotGenerator != null)
				{
					foreach (SpecialSlotGenerationAbility gen in specialSlotGenerator)
					{
						gen.OnChipGenerated += ChipGenerationHandler;
					}
				}
			}
		}

		/// <summary>
		/// This unsubscribes whether or not the flag is set.
		/// </summary>
		private void OnDestroy()
		{
			foreach (SlotGenerator slotGenerate in FieldAssistant.main.allSlotGenerators)
			{
				slotGenerate.OnChipGenerated -= ChipGenerationHandler;
			}
			if (specialSlotGenerator != null)
			{
				foreach (SpecialSlotGenerationAbility gen in specialSlotGenerator)
				{
					gen.OnChipGenerated -= ChipGenerationHandler;
				}
			}
		}
	}
}
