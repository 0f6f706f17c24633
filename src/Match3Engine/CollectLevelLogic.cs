/*
 * Level logic that builds its goal list from the level's field data and routes collected items
 * into those goals. Initialize creates tasks for collectibles, jam, the seamless goal, colour
 * goals, tile coins and hidden-element and lizard mini logics, then registers a HUD slot for each
 * main task. Collect hands an item to the first unfinished task with a matching id, whose events
 * come back through OnTaskUpdate (HUD refresh and seamless next-level check) and OnTaskComplete
 * (finish check). The level is complete only when each task that needs completing has finished its
 * collect animations and all mini logics report complete.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine
{
	public class CollectLevelLogic : LevelLogic
	{
		#region Properties

		public List<CollectingTask> TaskList
		{
			get;
			private set;
		}

		public override bool IsPlaying
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// A task whose IsNeedToComplete is false never blocks completion; for the others
		/// CompleteProcces is checked, which in the task classes here compares Need with Collected
		/// after the fly animation has landed.
		/// </summary>
		public override bool IsComplete
		{
			get
			{
				for (int i = 0; i < TaskList.Count; ++i)
				{
					if (TaskList[i].IsNeedToComplete)
					{
						if (!TaskList[i].CompleteProcces)
						{
							return false;
						}
					}
				}
				return IsAllMiniLogicsComplete();
			}
		}

		#endregion

		#region MonoBehaviour's and Update handlers

		/// <summary>
		/// The list is created here, so TaskList is null until Awake has run; Initialize and every
		/// query below depend on that order.
		/// </summary>
		void Awake()
		{
			TaskList = new List<CollectingTask>();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Walks backwards so RemoveAt does not shift the indices still to be visited; each
			// task is disposed, dropping its subscribers, before it leaves the list.
			for (int i = TaskList.Count - 1; 0 <= i; --i)
			{
				TaskList[i].Dispose();
				TaskList.RemoveAt(i);
			}
		}

		#endregion

		public override void Initialize(Match3Level.FieldData fd, bool reInit = false)
		{
			base.Initialize(fd, reInit);

			// A reinitialisation keeps only the base setup; no tasks, mini logics or HUD slots are
			// added.
			if (reInit)
			{
				return;
			}

			// Every collectible item gets a mini logic component, but only those flagged
			// collectible also get a panel task.
			for (int i = 0; i < fd.collectibleItems.Length; ++i)
			{
				Match3Level.CollectibleItem ci = fd.collectibleItems[i];
				if (ci.collectible)
				{
					AddTask(new PanelCollectingTask(ci.id, ci.total));
				}

				CollectibleMiniLogic cml = gameObject.AddComponent<CollectibleMiniLogic>();
				cml.Initialize(ci, fd);
				miniLogics.Add(cml);
			}

			// Jam settings that are all zero count as absent; the jam id picks the task target,
			// and an id not listed here adds no task.
			if (fd.jam != null && (fd.jam.max != 0 || fd.jam.chance != 0 || fd.jam.total != 0))
			{
				if (fd.jam.jamId == 7)
				{
					AddTask(new PanelCollectingTask(8, fd.jam.total));
				}
				else if (fd.jam.jamId == 1003)
				{
					AddTask(new PanelCollectingTask(1003, fd.jam.total));
				}
                else if(fd.jam.jamId == 1036)
                {
                    AddTask(new PanelCollectingTask(1036, fd.jam.total));
                }
			}

			// A non-zero seamless goal gets a task with Need zero.
			if (fd.nextLevelSettings.seamlessGoal != 0)
			{
				AddTask(new PanelCollectingTask(fd.nextLevelSettings.seamlessGoal, 0));
			}

			// Goals are added in the order 3, 2, 1, so they reach the list, and the HUD slots
			// created below, in that order.
			if (fd.goal3 != null && 0 < fd.goal3.count)
			{
				AddTask(new PanelCollectingTask(fd.goal3.colorId, fd.goal3.count));
			}
			if (fd.goal2 != null && 0 < fd.goal2.count)
			{
				AddTask(new PanelCollectingTask(fd.goal2.colorId, fd.goal2.count));
			}
			if (fd.goal1 != null && 0 < fd.goal1.count)
			{
				AddTask(new PanelCollectingTask(fd.goal1.colorId, fd.goal1.count));
			}

			// Counts coin items already on the tiles: a mud string containing DOUBLE_DIAMONDS adds
			// 2, otherwise one containing DIAMONDS adds 1, and coins add their own count; a cell
			// with DOUBLE_DIAMONDS mud and 3 coins adds 5. The DOUBLE_DIAMONDS test must come
			// first because that string also contains DIAMONDS.
			int goldCoinsOnTilesCount = 0;
			foreach (Match3Level.LineData lineData in fd.lines)
			{
				foreach (Match3Level.CellData cell in lineData.cells)
				{
					if (!string.IsNullOrEmpty(cell.oldMud) || cell.coins > 0)
					{
						if (cell.oldMud != null && cell.oldMud.IndexOf("DOUBLE_DIAMONDS") != -1)
						{
							goldCoinsOnTilesCount += 2;
						}
						else if (cell.oldMud != null && cell.oldMud.IndexOf("DIAMONDS") != -1)
						{
							++goldCoinsOnTilesCount;
						}

						if (cell.coins > 0)
						{
							goldCoinsOnTilesCount += cell.coins;
						}
					}
				}
			}

			// A task for id 14 is added only when the tiles hold coins and no earlier source
			// already created a task with that id, so that target never gets two tasks from here.
			CollectingTask tgc = TaskList.FirstOrDefault(x => x.TargetId == 14);
			if (0 < goldCoinsOnTilesCount && tgc == null)
			{
				AddTask(new PanelCollectingTask(14, goldCoinsOnTilesCount));
			}
            

            // Checks every mini logic, including the collectible ones added above, and adds a task
            // for hidden-element and lizard types using their NeedCollectCount.
            if (miniLogics.Count > 0)
            {
                foreach (LevelMiniLogic ml in miniLogics)
                {
                    if (ml is HiddenElemMiniLogic)
                    {
                        AddTask(new PhotopartPanelCollectingTask(11, (ml as HiddenElemMiniLogic).NeedCollectCount));
                        continue;
                    }

                    if (ml is LizardMiniLogic)
                    {
                        AddTask(new PanelCollectingTask(15, (ml as LizardMiniLogic).NeedCollectCount));
                        continue;
                    }
                }
            }

			// Runs after every AddTask call, so each main task gets one HUD slot sized to its
			// Need.
			for (int i = 0; i < TaskList.Count; ++i)
			{
				if (TaskList[i].Main)
				{
					HUDController.AddSlotToCollectPanel(TaskList[i].TargetId, TaskList[i].Need);
				}
			}
		}

		/// <summary>
		/// Clears the list and resets the progress panel, then calls Initialize with reInit true,
		/// which returns after the base setup, so the task list stays empty afterwards.
		/// </summary>
		public void ReInitialize(Match3Level.FieldData fd)
		{
			UILevelProgressPanel progressPanel = MonoSingleton<HUDController>.Instance.ProgressPanel;
			TaskList.Clear();
			progressPanel.ResetAll();
			Initialize(fd, true);
		}

		/// <summary>
		/// Only main tasks are wired to the HUD and completion handlers; non-main tasks are stored
		/// but their events are not observed here.
		/// </summary>
		public void AddTask(CollectingTask task)
		{
			if (task.Main)
			{
				task.OnUpdate += OnTaskUpdate;
				task.OnComplete += OnTaskComplete;
			}
			TaskList.Add(task);
		}

		public void RemoveTask(CollectingTask task)
		{
			if (task.Main)
			{
				task.OnUpdate -= OnTaskUpdate;
				task.OnComplete -= OnTaskComplete;
			}
			TaskList.Remove(task);
		}

		/// <summary>
		/// Returns the first task with the given target, or null if none; the loop condition stops
		/// once one is found.
		/// </summary>
		public CollectingTask GetTask(int target)
		{
			CollectingTask task = null;
			for (int i = 0; task == null && i < TaskList.Count; ++i)
			{
				if (TaskList[i].TargetId == target)
				{
					task = TaskList[i];
				}
			}
			return task;
		}

		public List<CollectingTask> GetMainTaskList()
		{
			List<CollectingTask> result = new List<CollectingTask>();
			for (int i = 0; i < TaskList.Count; ++i)
			{
				if (TaskList[i].Main)
				{
					result.Add(TaskList[i]);
				}
			}
			return result;
		}

		#region Public API

		/// <summary>
		/// Only the first matching task that is not yet Complete gets the item, so tasks sharing an
		/// id are filled one after another; returns false when no task takes it.
		/// </summary>
		public override bool Collect(CollectItemData data)
		{
			for (int i = 0; i < TaskList.Count; ++i)
			{
				if (TaskList[i].TargetId == data.id && !TaskList[i].Complete)
				{
					StartCoroutine(TaskList[i].CollectAction(data));
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True when any main task targets the id; non-main tasks are ignored.
		/// </summary>
		public override bool CollectionItem(int id)
		{
			bool result = false;
			for (int i = 0; i < TaskList.Count; ++i)
			{
				result = result || TaskList[i].Main && TaskList[i].TargetId == id;
			}
			return result;
		}

		/// <summary>
		/// Any single task that refuses the id vetoes replacement; with an empty list the answer is
		/// true.
		/// </summary>
		public override bool CanReplaceItem(int id)
		{
			bool result = true;
			for (int i = 0; i < TaskList.Count; ++i)
			{
				if (!TaskList[i].CanReplace(id))
				{
					return false;
				}
			}
			return result;
		}

		#endregion

        #region Collect Panel

        public void UpdateCollectingDataInHUD()
		{
			for (int i = 0; i < TaskList.Count; ++i)
			{
				HUDController.SetCollectPanelSlotData(TaskList[i].TargetId, TaskList[i].Collected, TaskList[i].Need);
			}
		}

		#endregion

		#region Event handlers

		void OnTaskUpdate(CollectingTask task)
		{
			HUDController.SetCollectPanelSlotData(task.TargetId, task.Collected, task.Need);

			CheckNextLevel();
		}

		/// <summary>
		/// Unsubscribing here means later Collected changes on this task no longer refresh the HUD
		/// or run CheckNextLevel through this logic. The finish routine starts only while the level
		/// is complete and not already finished.
		/// </summary>
		void OnTaskComplete(CollectingTask task)
		{
			if (task.Main)
			{
				task.OnUpdate -= OnTaskUpdate;
				task.OnComplete -= OnTaskComplete;
			}

			if (IsComplete && !IsFinished)
			{
				StartCoroutine(FinishLevelRoutine());
			}
		}

		#endregion

		/// <summary>
		/// Random.Range(0, 100) yields 0 to 99, so with rt.probability 30 the targeted branch runs
		/// for 31 values out of 100. It then looks for an unlocked slot next to a task-target chip
		/// that is empty or holds a non-bonus, non-lizard chip, falling back to the base choice
		/// when none is found.
		/// </summary>
		protected override Slot GetRandomSlotToReplaceChipByRainbow()
		{
			int probability = UnityEngine.Random.Range(0, 100);

			RainbowTarget rt = FieldAssistant.main.RainbowTarget;
			if (probability <= rt.probability)
			{
				Slot slot = FieldAssistant.main.GetRandomSlotToReplaceChip(false, s => IsTarget(s) && (s.GetChip() == null || (s.GetChip() && s.GetChip().bonus != Chip.BonusType.Bonus && s.GetChip().chipType != Chip.ChipType.Lizard)),
					withoutTransporters: true,swapPotencial:true,swapCondition:(s) => !SessionAssistant.IsSlotLocked(s));
				if (!slot)
				{
					slot = base.GetRandomSlotToReplaceChipByRainbow();
				}
				return slot;
			}

			return base.GetRandomSlotToReplaceChipByRainbow();
		}

		/// <summary>
		/// A slot counts as a target only when it holds a chip and at least one neighbour on the
		/// RainbowTarget sides holds a chip whose id equals some task's TargetId.
		/// </summary>
		bool IsTarget(Slot slot)
		{
			bool result = false;
			if (slot != null)
			{
				Chip cpSlot = slot.GetChip();
				RainbowTarget rt = FieldAssistant.main.RainbowTarget;
				if (cpSlot != null && rt.sides != null)
				{
					for (int i = 0; i < rt.sides.Length; i++)
					{
						var side = rt.sides[i];
						var chip = slot[side] == null ? null : slot[side].GetChip();

						result = result || chip && CheckId(chip);
					}
				}
			}

			return result;
		}

		bool CheckId(Chip chip)
		{
			bool result = false;
			for (int i = 0; i < TaskList.Count; i++)
			{
				result = result || chip.id == TaskList[i].TargetId;
			}
			return result;
		}
		
		/// <summary>
		/// Acts only when a seamless mini logic exists, MoveAllLevel is set and next-level data is
		/// present. Each entry of goalsInform is met when a task with the same id has reached its
		/// count; with goals {id 5, count 10} and {id 6, count 4} both must be met before the field
		/// moves, and an empty goal list never moves it because count must be non-zero.
		/// </summary>
		public bool CheckNextLevel()
		{
			SeamlessMatch3MiniLogic logic = SessionAssistant.logic.GetMatch3MiniLogic<SeamlessMatch3MiniLogic>();
			if (logic != null)
			{
				if (logic.MoveAllLevel && logic.NextLevelData != null)
				{
					int count = 0;
					for (int i = 0; i < FieldAssistant.main.fieldData.nextLevelSettings.goalsInform.Count; i++)
					{
						int _id = FieldAssistant.main.fieldData.nextLevelSettings.goalsInform[i].id;
						int _count = FieldAssistant.main.fieldData.nextLevelSettings.goalsInform[i].count;
						for (int j = 0; j < TaskList.Count; j++)
						{
							if (TaskList[j].TargetId == _id)
							{
								// && binds before ||, so a PanelCollectingTask passes on either
								// CollectedWithoutFly or Collected, while any other task passes on
								// Collected alone.
								if (TaskList[j] is PanelCollectingTask && (TaskList[j] as PanelCollectingTask).CollectedWithoutFly >= _count || TaskList[j].Collected >= _count)
								{
									count++;
									break;
								}
							}
						}
					}
					if (count == FieldAssistant.main.fieldData.nextLevelSettings.goalsInform.Count)
					{
						if (count != 0)
						{
							logic.MoveFieldToNextLevel();
							return true;
						}
					}
				}
			}
			
			return false;
		}
	}
}
