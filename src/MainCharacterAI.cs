/*
 * Drives a character's idle behaviour from action stages loaded out of asset bundles. Loaded
 * stages sit in AvailableActions, keyed by name. Update picks one by weighted random choice,
 * queues a copy in ActionQueue, runs the head of the queue and removes it once finished.
 * Start-game and post-match-3 sets are one-shot: _ClearAfterRun makes the character fall back to
 * the default idle set when they finish or none pass their conditions. A click briefly swaps in
 * the click set to draw one stage, which then runs ahead of the queue.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Passers;
using UnityEngine;

public class MainCharacterAI : MonoBehaviour, IActionOwner
{
	public PassersData passerData { get; set; }

	public bool MainCharacter;
	public bool AiIsRunning;
	public bool IsPaused;

	public bool IgnoreChapter;
	public bool IgnoreDisable;
	public string characterName;
	public string idleChapter;

	const string CONFIG_PATH             = "CharacterActions";
	const string ACTION_SCRIPTABLE_PATH  = "CharacterActionsScriptableObjects";
	const string ACTIONS_DEFAULT         = "DefaultIdle";
	const string ACTIONS_START_GAME      = "OnStartGame" ;
	const string ACTIONS_AFTER_MATCH3    = "OnReturnFromMatch3";
	const string ACTIONS_CLICK           = "ClickActions";
	const string ACTIONS_AFTER_MATCH3_WIN  = "OnMatch3Win";
	const string ACTIONS_AFTER_MATCH3_LOSE = "OnMatch3Lose";

	public  Dictionary<string, ActionStage>    AvailableActions = new Dictionary<string, ActionStage>();
	public  List<ActionStage>                  ActionQueue      = new List<ActionStage>();
	public  ActionNode                         currentAction;
	public  string                             currentActionName;
	private ActionStage                        currentClickStage;
	public  string                             currentClickStageName;
	public  bool                               IsEnabled        = true;
	/// <summary>
	/// Accumulates seconds so stage conditions are rechecked about once per second rather than
	/// every frame.
	/// </summary>
	private float                              _conditionTimer  = 0f;
	/// <summary>
	/// Set by the one-shot loaders and cleared by LoadDefaultActions.
	/// </summary>
	private bool                               _ClearAfterRun   = false;

	public  ActionStage GetCurrentAction()
	{
		if (ActionQueue.Count == 0)
		{
			return null;
		}
		return ActionQueue[0];
	}

	public void Start()
	{
		if (!IsEnabled)
			return;

		// Only the main character reacts to match-3 results; OnDestroy unsubscribes only if
		// GameController still exists.
		if (MainCharacter)
			MonoSingleton<GameController>.Instance.OnMatch3Completed += LoadAfterMatch3Actions;
	}

	void OnDestroy()
	{
		Finish();
		if (MonoSingleton<GameController>.HasInstance)
			MonoSingleton<GameController>.Instance.OnMatch3Completed -= LoadAfterMatch3Actions;

	}

	public bool LoadDefaultActions()
	{
		ClearActions();
		var defaultAction = characterName + ACTIONS_DEFAULT;
		var actionName = GetDefaultActionName(defaultAction);
		// A random passer action can replace the chapter-based name, and stages are added as
		// clones whenever passerData is set.
		if (this.passerData != null && passerData.CanGetRandomAction())
		{
			var action = passerData.GetRandomAction();
			actionName = action.name;
		}
		var result = AddActionStage(actionName, this.passerData != null);
		_ClearAfterRun = false;
		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.LogFormat("{0} Running", actionName);
		}
		StartIdle();
		return result;
	}

	/// <summary>
	/// Picks the most specific asset name. An explicit idleChapter wins, and IgnoreChapter returns
	/// the base name. Otherwise it tries name_chapter_day, then name_chapter, then the base name;
	/// with chapter 2 and day 3, "CatDefaultIdle" tries "CatDefaultIdle_2_3" first.
	/// </summary>
	public string GetDefaultActionName(string name)
	{
		var chaperId = MonoSingleton<QuestSystem>.Instance.CurrentChaperId;
		var dayId = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().CurrentDayId;
		var chaperName = string.Empty;
		if (!string.IsNullOrEmpty(idleChapter))
			return string.Format("{0}_{1}", name, idleChapter);

		if (IgnoreChapter)
			return name;

		chaperName = string.Format("{0}_{1}", chaperId, dayId);
		var actionName = string.Format("{0}_{1}", name, chaperName);
		if (HasActionStages(actionName))
		{
			return actionName;
		}

		var chaperOnlyActionName = string.Format("{0}_{1}", name, chaperId);
		if (HasActionStages(chaperOnlyActionName))
		{
			return chaperOnlyActionName;
		}

		return name;
	}

	public void LoadStartGameActions()
	{
		ClearActions();
		// AddActionStage fails only when the asset is missing; the character then falls back to
		// the default idle set.
		if (!AddActionStage(characterName + ACTIONS_START_GAME, false))
		{
			LoadDefaultActions();
			return;
		}
		_ClearAfterRun = true;
		StartIdle();
	}

	public void LoadAfterMatch3Actions(bool win)
	{
		ClearActions();
		var idleAction = characterName + (win ? ACTIONS_AFTER_MATCH3_WIN : ACTIONS_AFTER_MATCH3_LOSE);
		var actionName = GetDefaultActionName(idleAction);

		// The result is ignored: with no asset, AvailableActions stays empty and
		// AddRandomActionToQueue later loads the default set.
		AddActionStage(actionName, false);
		_ClearAfterRun = true;
		StartIdle();
	}

	public void LoadClickActions()
	{
		// New collections are assigned rather than cleared, because StartClickAction holds the
		// previous ones and restores them afterwards.
		AvailableActions = new Dictionary<string, ActionStage>();
		ActionQueue      = new List<ActionStage>();
		var actionStage   = characterName + ACTIONS_CLICK;
		AddActionStage(actionStage, false);
	}


	public void ClearActions()
	{
		AvailableActions.Clear();
		Finish();
	}

	public void StartIdle()
	{
		AiIsRunning = true;
	}

	public void BreakStage()
	{
		if (ActionQueue.Count > 0)
		{
			var stage = ActionQueue[0];
			if(AiIsRunning && stage.IsRunning){

				stage.Stop();
				
			}

		}
	}

	public void StartClickAction()
	{
		if (AiIsRunning && currentClickStage == null)
		{
			// Saves the idle collections, loads the click set into fresh ones to draw one stage,
			// then restores the saved ones with that stage at the front of the saved queue.
			Dictionary<string, ActionStage> availableActions  = this.AvailableActions;
			List<ActionStage>              stages            = this.ActionQueue;

			LoadClickActions();
			AddRandomActionToQueue();
			if (ActionQueue.Count > 0)
			{
				// While currentClickStage is set, Update runs it in place of the queue head until
				// it finishes.
				currentClickStage = ActionQueue[0];
				stages.Insert(0, currentClickStage );
			}
			this.AvailableActions = availableActions;
			this.ActionQueue      = stages;
			AiIsRunning           = true;
		}
	}

	/// <summary>
	/// Stages whose conditions fail are dropped; with reset, running stages are stopped before the
	/// queue is cleared.
	/// </summary>
	public void AddStageToActionQueue(ActionStage actionStage, bool reset)
	{
		actionStage.Owner = ActionStage.StageType.Character;
		actionStage.ActionOwner = this;
		actionStage.BaseWeight = actionStage.Weight;
		if (actionStage.UpdateConditions())
		{
			if (reset)
			{
				for (var i = 0; i < ActionQueue.Count; ++i){
					if (ActionQueue[i].IsRunning)
					{
						ActionQueue[i].Stop();
					}
				}
					
				ActionQueue.Clear();
			}
				
			ActionQueue.Add(actionStage);
		}
	}

	public void Finish()
	{
		if (ActionQueue.Count > 0)
		{
			for (var i = 0; i < ActionQueue.Count; ++i){
				if (ActionQueue[i].IsRunning) {
					ActionQueue[i].Stop();
				}
			}
			ActionQueue.Clear();
		}
		AiIsRunning = false;
	}

	public void Update()
	{
		if (MonoSingleton<ActionManager>.Instance.IsPaused)
		{
			return;
		}

		if (!IsEnabled)
		{
			return;
		}

		// About once a second every available stage is rechecked; in one-shot mode, if none
		// passes, the default set is reloaded.
		_conditionTimer += Time.deltaTime;
		if (_conditionTimer > 1f)
		{
			bool hasActionOnverification = false;
			foreach (KeyValuePair<string, ActionStage> entry in AvailableActions)
			{
				if (entry.Value.UpdateConditions())
				{
					hasActionOnverification = true;
				}
			}

			if (_ClearAfterRun && !hasActionOnverification)
			{
				LoadDefaultActions();
			}

			_conditionTimer = 0f;
		}

		if (AiIsRunning && !IsPaused)
		{
			var currentStage = GetCurrentAction();

			if (currentClickStage != null)
				currentStage = currentClickStage;

			if (currentStage == null)
			{
				GetNextAction();
				return;
			}

			if (currentStage.IsRunning)
			{
				currentStage.Update();
				return;
			}

			// A finished stage leaves the queue and clears the click slot; in one-shot mode the
			// default idle set is then loaded.
			if (currentStage.IsFinished)
			{
				currentClickStage = null;
				if(ActionQueue.Count > 0){
					ActionQueue.RemoveAt(0);
					if (_ClearAfterRun)
					{
						LoadDefaultActions();
					}
				}
			}
			if (currentStage.IsRunning == false)
			{
				currentStage.Start();
			}
		}
	}

	/// <summary>
	/// Pausing force-finishes and drops every queued stage and all available actions. Unpausing
	/// only resumes the AI, so the next Update refills from the default set.
	/// </summary>
	public void Pause(bool a)
	{
		IsPaused = a;
		if (a && ActionQueue.Count > 0)
		{
			
			for(int i = 0; i < ActionQueue.Count; ++i)
			{
				ActionQueue[i].ForceFinish();
			}
			ClearActions();
			ActionQueue.Clear();
		}
		if (!IsPaused)
		{
			AiIsRunning = true;
		}
	}

	/// <summary>
	/// Disabling stops and clears the queue but keeps AvailableActions; Update returns early until
	/// re-enabled.
	/// </summary>
	public void Enable(bool a)
	{
		IsEnabled = a;
		if (!a && ActionQueue.Count > 0)
		{
			for (var i = 0; i < ActionQueue.Count; ++i)
			{
				if (ActionQueue[i].IsRunning)
				{
					ActionQueue[i].Stop();
				}
			}
			ActionQueue.Clear();
		}


	}

	void GetNextAction()
	{
		if (ActionQueue.Count == 0)
		{
			AddRandomActionToQueue();
		}

		if (ActionQueue.Count > 0 && !GetCurrentAction().IsRunning)
		{
			ActionQueue[0].Start();
		}
	}

	List<string> _keys = new List<string>();

	public void AddRandomActionToQueue()
	{

		// With nothing available the default set is loaded. If that asset is also missing and
		// ActionManager is not running, the character's GameObject is deactivated.
		if (AvailableActions.Count == 0 && !LoadDefaultActions())
		{
			if (!MonoSingleton<ActionManager>.Instance.IsRunning)
			{
				gameObject.SetActive(false);
			}
			return;
		}
		_keys.Clear();
		// Each key is added Weight times and weights below 1 exclude the stage. For example, A
		// with weight 2 and B with weight 1 give keys [A, A, B], a 2-in-3 chance of A.
		foreach (KeyValuePair<string, ActionStage> entry in AvailableActions)
		{
			entry.Value.UpdateConditions();
			if (entry.Value.Weight < 1)
			{
				continue;
			}

			for (int i = 0; i < entry.Value.Weight; i++)
			{
				_keys.Add(entry.Key);
			}
		}

		if (_keys.Count == 0)
		{
			return;
		}
		int randomAction = UnityEngine.Random.Range(0, _keys.Count);
		// Queues the copy made by Duplicate, not the stored stage.
		ActionQueue.Add(AvailableActions[_keys[randomAction]].Duplicate(false));
	}

	public void RemoveActionsStage(string name)
	{
		if (AvailableActions.ContainsKey(name))
		{
			AvailableActions.Remove(name);
		}
	}

	public bool AddActionStage(string path, bool clone = false)
	{
		return AddActionStage(ReadActionStagesFromAsset(path), clone);
	}

	/// <summary>
	/// Returns false only when the asset could not be read; names already present are skipped, so
	/// the first stage loaded under a name wins.
	/// </summary>
	public bool AddActionStage(List<ActionStage> actionStages, bool clone = false)
	{
		if (actionStages == null)
			return false;
		
		foreach (var stage in actionStages)
		{
			var name = stage.Name;
			if (!AvailableActions.ContainsKey(name))
			{
				stage.Owner = ActionStage.StageType.Character;
				stage.ActionOwner = this;
				stage.BaseWeight = stage.Weight;
				AvailableActions.Add(name, (clone ? stage.DuplicateWithConditions(clone) : stage));
			}
		}

		return true;
	}

	bool HasActionStages(string path)
	{
		var character = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, path, "settings") as IdleObject;
		return character != null;
	}

	List<ActionStage> ReadActionStagesFromAsset(string path)
	{
		var character = MonoSingleton<AssetBundlesLoader>.Instance.GetActionAsset(ACTION_SCRIPTABLE_PATH, path, "settings") as IdleObject;
		// A missing asset and one that is not an IdleObject both yield null.
		if(!character)
		{
			return null;
		}
		var actionStages = new List<ActionStage>();
		character.GetActionStages(ref actionStages);
		return actionStages;
	}

	/// <summary>
	/// Replaces the given name only when this character has a non-empty name of its own.
	/// </summary>
	public bool TryRenameCharacterName(ref string characterName)
	{
		if (!string.IsNullOrEmpty(this.characterName))
		{
			characterName = this.characterName;
			return true;
		}
		return false;
	}
}
