/*
 * Mini logic that adds chips of id CUid to generation until a total has been born, while keeping
 * the number of cached ColoredUmbrella items below a field maximum. When the moves count drops,
 * and also every frame from Update, GenerateNewColoredUmbrella may add the chip to the ChipSet
 * with the born chance and subscribe to every slot generator and special generation ability.
 * ChipGenerationHandler counts each generated chip and, once the field or total limit is hit,
 * removes the chip and unsubscribes. Completion is judged from the collect task with target 1027,
 * not from how many were generated.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
	public class ColoredUmbrellaMiniLogic : LevelMiniLogic
	{
		float timeBeforeSpawn = 0.0f;
		
		int _total;
		int _bornChance;
		int _maxOnField;
		int _bornCount;
		bool _waitForGeneration;
		CollectLevelLogic _collectLogic;
		
		List<MonoBehaviour> _cachedColoredUmbrella;
		List<MonoBehaviour> specialSlotGenerator;

		int CUid;
		
		public override void Initialize(FieldData fd)
		{
			base.Initialize(fd);
			// Without settings nothing else is set up, including the moves subscription and the
			// cached lists.
			if (fd.coloredUmbrellaSettings == null)
				return;
			
			_bornChance = fd.coloredUmbrellaSettings.chance;
			_maxOnField = fd.coloredUmbrellaSettings.maxAmount;
			_total = fd.coloredUmbrellaSettings.total;
			CUid = 1027;
			
			// _bornCount starts from the items already cached on the field, so preplaced ones
			// count toward the total.
			_cachedColoredUmbrella = FieldAssistant.main.ForceCachedItemsList(typeof(ColoredUmbrella));
			_bornCount = _cachedColoredUmbrella.Count;
			
			SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
			specialSlotGenerator = FieldAssistant.main.GetCachedItems(typeof(Abilities.SpecialSlotGenerationAbility));
			 _collectLogic = SessionAssistant.logic as CollectLevelLogic;
		}

		public override void ResetAll()
		{
			base.ResetAll();
			_bornCount = 0;
			_cachedColoredUmbrella.Clear();
		}
		
		void OnMovesChanged(int prevMoves, int newMoves)
		{
			if (prevMoves > newMoves)
				StartCoroutine(MainRoutine());
		}
		
		IEnumerator MainRoutine()
		{
			yield return Utils.WaitFor(SessionAssistant.main.CanIGravity, timeBeforeSpawn);
			
			GenerateNewColoredUmbrella();
		}
		
		void GenerateNewColoredUmbrella()
		{
			// _waitForGeneration keeps the handlers from being subscribed again while a generation
			// cycle is open.
			if (!_waitForGeneration && _bornCount < _total && _cachedColoredUmbrella.Count < _maxOnField)
			{
				_waitForGeneration = true;
				if (!ChipSet.HasChip(CUid))
				{
					ChipSet.AddExtraChip(CUid, _bornChance);
				}
					
				foreach (var generator in FieldAssistant.main.allSlotGenerators)
				{
					generator.OnChipGenerated += ChipGenerationHandler;
				}


                if (specialSlotGenerator != null)
                {
					foreach (var generator in specialSlotGenerator)
					{
						(generator as Abilities.SpecialSlotGenerationAbility).OnChipGenerated += ChipGenerationHandler;
					}
				}
			}
			
			if (!_complete && _total <= _bornCount)
				_complete = true;
		}
		
		void Update()
		{
			GenerateNewColoredUmbrella();
		}
		
		#region ChipSet handler

		void ChipGenerationHandler(Chip generatedChip, SlotGenerator sg)
		{
			if (_waitForGeneration)
			{
				// A null chip still counts as a birth; only a generated chip with a different id
				// is skipped.
				if (generatedChip != null && generatedChip.id != CUid)
				{
					return;
				}
					
				++_bornCount;
					
				// With a total of 5, the birth that brings _bornCount to 5 withdraws the chip and
				// ends the cycle even if fewer than the maximum are on the field.
				if (_maxOnField <= _cachedColoredUmbrella.Count || _total <= _bornCount)
				{
					ChipSet.RemoveChip(CUid);
					foreach (var generator in FieldAssistant.main.allSlotGenerators)
					{
						generator.OnChipGenerated -= ChipGenerationHandler;
					}
												
					if (specialSlotGenerator != null)
					{
						foreach (var generator in specialSlotGenerator)
						{
							(generator as Abilities.SpecialSlotGenerationAbility).OnChipGenerated -= ChipGenerationHandler;
						}
					}
					
					_waitForGeneration = false;
				}
			}
		}
		#endregion

		private void OnDestroy()
		{
			SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
			foreach (var generator in FieldAssistant.main.allSlotGenerators)
			{
				generator.OnChipGenerated -= ChipGenerationHandler;
			}
			if (specialSlotGenerator != null)
			{
				foreach (var generator in specialSlotGenerator)
				{
					(generator as Abilities.SpecialSlotGenerationAbility).OnChipGenerated -= ChipGenerationHandler;
				}
			}
		}

		public override bool IsComplete {
			get {
				var task = _collectLogic.TaskList.Find(x => x.TargetId == 1027);
				if (task == null)
				{
					return true;
				}
				// Complete when Collected has reached Need, for example Need 6 with Collected 6 or
				// more.
				int taskRemain = task.Need - task.Collected;
				if (taskRemain <= 0)
				{
					return true;
				}
				return false;
			}
		}
	}
}
