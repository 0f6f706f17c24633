/*
 * Tests whether the cells at a list of offsets from a start cell all hold matchable chips of one
 * id, and gathers the chips at those offsets. GetCollapseChips then filters such a list and leaves
 * the chip with the highest movementID in puX, puY and puID, where callers read it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Logic.FieldAnalyzing.Common
{
	public class MaskChipMarker : IMarker
	{
		/// <summary>
		/// Each row is one offset: column 0 is added to x and column 1 to y.
		/// </summary>
		public readonly int[,] Map;
		public int puX, puY, puID;

		public MaskChipMarker(int[,] map)
		{
			Map = map;
		}
						
		/// <summary>
		/// Check chip to combination, from startCoord as pattern
		/// </summary>
		/// <param name="x">Start coordinate.</param>
		/// <param name="y">Start coordinate.</param>
		/// <param name="fieldAssistant">field data object.</param>
		public bool Match(int x, int y, FieldAssistant fieldAssistant)
		{
			var result  = false;
			var mandrel = fieldAssistant.GetSlot(x, y);
			Chip firstChip = null; 
			if(mandrel != null) firstChip = mandrel.GetChip();
			
			if(firstChip != null)
			{
				if(firstChip.IsMatcheble())
				{
					result = CheckMap(x, y, fieldAssistant, firstChip.id);
				}else
				{
					result = CheckMap(x, y, fieldAssistant, -1);
				}
			}else
			{
				result = CheckMap(x, y, fieldAssistant, -1);
			}

			return result;
		}

		public List<Chip> GetAllChips(int x, int y, FieldAssistant fieldAssistant)
		{
			var capacity = Map.GetLength(0);  
			var result = new List<Chip>();
			for(int i = 0; i < capacity; i++)
				result.Add(fieldAssistant.GetChip(x + Map[i, 0], y + Map[i, 1]));   
			
			return result;
		}

		public List<Chip> GetCollapseChips(List<Chip> allChips)
		{
			var result = new List<Chip>();

			// All three stay -1 when no chip passes the filter.
			puX = puY = puID = -1;

			for(int i = 0; i < allChips.Count; i++)
			{
				var slot = FieldAssistant.main.GetSlot(allChips[i].X, allChips[i].Y);
				// Looks each chip up again through FieldAssistant.main and stops at the first
				// missing slot, empty slot or unmatchable chip, so later chips are dropped.
				if(!slot) break;
				if(!slot.GetChip()) break;
				
				var chip = slot.GetChip();
				if(!chip.IsMatcheble()) break;
				
				if(!chip.LockDestroy && !slot.locked )
				{
					// Strictly greater, so on a tie the earlier chip in the list keeps the
					// position.
					if(chip.movementID > puID)
					{
						puID = chip.movementID;
						puX  = allChips[i].X;
						puY  = allChips[i].Y;
					}

					result.Add(chip);
				}
			}

			return result;
		}

		private bool CheckMap(int x, int y, FieldAssistant fieldAssistant, int ignoreColor)
		{
			var length = Map.GetLength(0); 
			var find   = length <= 0; 

			// Compares neighbouring rows pairwise: Map {{0,0},{1,0},{2,0}} at (3,5) checks (3,5)
			// with (4,5), then (4,5) with (5,5). Any gap, unmatchable chip or id change ends the
			// loop with false, and an empty map gives false.
			for(var i = 1; i < length && !find; i++)
			{
				var chip1 = fieldAssistant.GetChip(x + Map[i - 1, 0], y + Map[i - 1, 1]);
				var chip2 = fieldAssistant.GetChip(x + Map[i, 0], y + Map[i, 1]);

				if(chip1 != null && chip1.IsMatcheble() && chip2 != null && chip2.IsMatcheble())
				{
					find = chip1.id != chip2.id;
				}else
				{
					find = true;
				}
			}
			
			return !find;
		}
	}
}
