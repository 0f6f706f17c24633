/*
 * Adds the needID chip colour to a match-3 level when the level's field is created, unless the
 * CreatorPopup window is open. It acts only if needID is neither an active goal nor already among
 * the level's fruit colours. The candidates are the level's fruit colours minus any colour that is
 * an active goal or is used by a cell's special mechanic. One candidate is picked at random and
 * replaced by needID in the fruit list and in every cell. levelData, possibleChips and
 * selectedChipID are rebuilt on each field creation.
 */
using System;
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using UnityEngine.Events;

namespace InGameEvents
{
	public class ChangeChipPart : CoreTaskLogicEventPart
	{
		/// <summary>
		/// Chip colour id to put on the level in place of a randomly chosen one.
		/// </summary>
		public int needID;

		private Match3Level.FieldData levelData;

		/// <summary>
		/// Candidate colour ids; a colour repeated in the fruit list appears here more than once,
		/// which weights the random pick.
		/// </summary>
		private List<int> possibleChips = new List<int>();

		/// <summary>
		/// Reset to -1 at each field creation, then set to the chosen colour.
		/// </summary>
		private int selectedChipID;

		[NonSerialized]
		private int _itemsCount;

		[NonSerialized]
		protected CollectEventItem m_CollectEventItem;

		public override void OnInit()
		{
			// The handler is added to a static event; OnDestroy removes it.
			FieldAssistant.OnStartCreateField += OnStartCreateField;
		}

		public void OnStartCreateField()
		{
			// While the CreatorPopup window is in any state other than Closed, the field is left
			// as authored.
			if (MonoSingleton<UIMainController>.Instance.HasWindow("CreatorPopup"))
			{
				UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("CreatorPopup");
				if (window.CurrentWindowState != UIBaseWindow.WindowState.Closed)
				{
					return;
				}
			}
			levelData = FieldAssistant.main.fieldData;
			selectedChipID = -1;
			// Candidates are built and applied only when needID passes both the goal check and the
			// fruit check.
			if (LevelAnalysis())
			{
				CheckPossibleChips();
				if (possibleChips.Count != 0)
				{
					SetChipOnLevel();
				}
			}
		}

		private void OnDestroy()
		{
			FieldAssistant.OnStartCreateField -= OnStartCreateField;
		}

		private bool LevelAnalysis()
		{
			if (!CheckGoals())
			{
				return false;
			}
			if (!CheckFruits())
			{
				return false;
			}
			return true;
		}

		private bool CheckGoals()
		{
			// A goal blocks only when its count is positive; e.g. needID 3 with goal2 colorId 3
			// and count 0 still passes.
			if (needID != levelData.goal1.colorId || levelData.goal1.count <= 0)
			{
				if (needID != levelData.goal2.colorId || levelData.goal2.count <= 0)
				{
					if (needID != levelData.goal3.colorId || levelData.goal3.count <= 0)
					{
						return true;
					}
					return false;
				}
				return false;
			}
			return false;
		}

		private bool CheckFruits()
		{
			// Any fruit entry equal to needID means the colour is already on the level, so nothing
			// is swapped.
			for (int i = 0; i < FieldAssistant.main.fieldData.fruits.Length; i++)
			{
				if (FieldAssistant.main.fieldData.fruits[i].num == needID)
				{
					return false;
				}
			}
			return true;
		}

		private void CheckPossibleChips()
		{
			possibleChips.Clear();
			for (int i = 0; i < levelData.fruits.Length; i++)
			{
				possibleChips.Add(levelData.fruits[i].num);
			}
			CheckPossibleChipsOnGoals();
			// The cell scan is skipped when the goal check has already removed every candidate.
			if (possibleChips.Count != 0)
			{
				ChecvelraNixMechanics();
			}
		}

		private void SetChipOnLevel()
		{
			// Random.Range with int bounds excludes the upper bound, so the index falls in
			// 0..Count-1; the caller makes sure Count is non-zero.
			selectedChipID = possibleChips[UnityEngine.Random.Range(0, possibleChips.Count)];
			// e.g. candidates {2,5} and a pick of 5: the fruit list {1,2,5} becomes {1,2,needID},
			// and every cell holding 5 is changed as well.
			for (int i = 0; i < FieldAssistant.main.fieldData.fruits.Length; i++)
			{
				if (FieldAssistant.main.fieldData.fruits[i].num == selectedChipID)
				{
					FieldAssistant.main.fieldData.fruits[i].num = needID;
				}
			}
			for (int j = 0; j < levelData.lines.Length; j++)
			{
				for (int k = 0; k < levelData.lines[j].cells.Length; k++)
				{
					if (levelData.lines[j].cells[k].fruit == selectedChipID)
					{
						levelData.lines[j].cells[k].fruit = needID;
					}
				}
			}
		}

		private void CheckPossibleChipsOnGoals()
		{
			for (int i = 0; i < possibleChips.Count; i++)
			{
				// Removes a candidate that matches a goal with a positive count; the i-- after
				// RemoveAt stops the next element from being skipped.
				if ((possibleChips[i] == levelData.goal1.colorId && levelData.goal1.count > 0) || (possibleChips[i] == levelData.goal2.colorId && levelData.goal2.count > 0) || (possibleChips[i] == levelData.goal3.colorId && levelData.goal3.count > 0))
				{
					possibleChips.RemoveAt(i);
					i--;
				}
			}
		}

		private void ChecvelraNixMechanics()
		{
			// Every cell goes through all seven checks; both loops stop early once no candidates
			// remain.
			for (int i = 0; i < levelData.lines.Length; i++)
			{
				for (int j = 0; j < levelData.lines[i].cells.Length; j++)
				{
					CheckDragon(levelData.lines[i].cells[j]);
					CheckWhaleKiller(levelData.lines[i].cells[j]);
					CheckColoredItem(levelData.lines[i].cells[j]);
					CheckColoredUmbrella(levelData.lines[i].cells[j]);
					CheckColorBootle(levelData.lines[i].cells[j]);
					CheckLavnmower(levelData.lines[i].cells[j]);
					CheckColorBox(levelData.lines[i].cells[j]);
					if (possibleChips.Count == 0)
					{
						break;
					}
				}
				if (possibleChips.Count == 0)
				{
					break;
				}
			}
		}

		private void CheckDragon(Match3Level.CellData cellData)
		{
			// Only cells with id 1010 count; the fruit colour they hold is removed from the
			// candidates.
			if (cellData.id != 1010)
			{
				return;
			}
			for (int i = 0; i < possibleChips.Count; i++)
			{
				if (possibleChips[i] == cellData.fruit)
				{
					possibleChips.RemoveAt(i);
					i--;
				}
			}
		}

		private void CheckWhaleKiller(Match3Level.CellData cellData)
		{
			// Same rule as CheckDragon, for cells with id 1025.
			if (cellData.id != 1025)
			{
				return;
			}
			for (int i = 0; i < possibleChips.Count; i++)
			{
				if (possibleChips[i] == cellData.fruit)
				{
					possibleChips.RemoveAt(i);
					i--;
				}
			}
		}

		private void CheckColoredItem(Match3Level.CellData cellData)
		{
			if (cellData.id == 1001)
			{
				// The comma-separated list is parsed with int.Parse, which throws FormatException
				// on an entry that is not an integer. That exception leaves the handler before any
				// chip is changed.
				int[] targetColors = Array.ConvertAll(cellData.coloredItemTargetColors.Split(','), int.Parse);
				for (int i = 0; i < possibleChips.Count; i++)
				{
					for (int j = 0; j < targetColors.Length; j++)
					{
						if (possibleChips[i] == targetColors[j])
						{
							possibleChips.RemoveAt(i);
							i--;
							// Leaves the inner loop after a removal, because possibleChips[i] now
							// refers to a different element.
							break;
						}
					}
				}
			}
		}

		private void CheckColoredUmbrella(Match3Level.CellData cellData)
		{
			if (cellData.id != 1027)
			{
				return;
			}
			for (int i = 0; i < possibleChips.Count; i++)
			{
				if (possibleChips[i] == cellData.fruit)
				{
					possibleChips.RemoveAt(i);
					i--;
				}
			}
		}

		private void CheckColorBootle(Match3Level.CellData cellData)
		{
			// Selected by the cell's fruit value 39 rather than by its id; the colours to exclude
			// come from bottleTargetColors.
			if (cellData.fruit != 39)
			{
				return;
			}
			for (int i = 0; i < possibleChips.Count; i++)
			{
				int[] targetColors = Array.ConvertAll(cellData.bottleTargetColors.Split(','), int.Parse);
				for (int j = 0; j < targetColors.Length; j++)
				{
					if (possibleChips[i] == targetColors[j])
					{
						possibleChips.RemoveAt(i);
						i--;
						break;
					}
				}
			}
		}

		private void CheckLavnmower(Match3Level.CellData cellData)
		{
			// Cells with fruit value 29 exclude only their single lawnmowerTargetColor.
			if (cellData.fruit != 29)
			{
				return;
			}
			for (int i = 0; i < possibleChips.Count; i++)
			{
				if (possibleChips[i] == cellData.lawnmowerTargetColor)
				{
					possibleChips.RemoveAt(i);
					i--;
				}
			}
		}

		private void CheckColorBox(Match3Level.CellData cellData)
		{
			// A colorBoxTarget of -1 is skipped; any other value is removed from the candidates.
			if (cellData.colorBoxTarget == -1)
			{
				return;
			}
			for (int i = 0; i < possibleChips.Count; i++)
			{
				if (possibleChips[i] == cellData.colorBoxTarget)
				{
					possibleChips.RemoveAt(i);
					i--;
				}
			}
		}

		public bool CanShow()
		{
			// True only when _itemsCount is above zero.
			if (_itemsCount <= 0)
			{
				return false;
			}
			return true;
		}

		[Serializable]
		public class ChangeItemInfo
		{
			public int fromId;

			public int toId;
		}
	}
}
