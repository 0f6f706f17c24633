/*
 * Runs a seamless-animal tournament during a match-3 level. Each animal move adds a point, records
 * the target slot's position in an observable value and raises the need of one collect task. At
 * level start the part resets itself and swaps the session's StandardTaskLogic for a
 * SeamlessAnimalStandardTaskLogic, both in the task list and in the event manager. Points go to
 * the event item under main_level after rewards, or through the points popup when the player
 * leaves the level.
 */
using UnityEngine;
using System;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Assets.Scripts.Cutscene;
using InGameEvents;

[NodeGroup("Other")]
public class SeamlessAnimalMatch3TaskLogicPart : CoreTaskLogicEventPart, ITryAgainHandler, IAnimalProgressHandler
{
    protected SeamlessAnimalTournamentEventItem m_eventItem;

    protected ChangingValue<int> m_CurrentScores;
    public ChangingValue<int> CurrentScores { get { return m_CurrentScores; } }

    protected ChangingValue<Vector3> m_SlotPosition;
    public ChangingValue<Vector3> SlotPosition { get { return m_SlotPosition; } }

    [SerializeField] protected string pointPopup;

    [NonSerialized] protected int _movesCount;
    protected CollectLevelLogic _collectLogic = null;


    public override void OnInit()
    {
        m_eventItem = (SeamlessAnimalTournamentEventItem)EventItem;

        _collectLogic = SessionAssistant.logic as CollectLevelLogic;

        m_CurrentScores = new ChangingValue<int>(0);
        m_SlotPosition = new ChangingValue<Vector3>(Vector3.zero);
    }


    public override void StartLevel()
    {
        // OnInit is rerun to rebind the event item and collect logic, and to create fresh
        // ChangingValue instances for this level.
        OnInit();
        m_CurrentScores.Value = 0;
        base.StartLevel();
        var standardLogic = SessionAssistant.taskLogic.Find(x => x is StandardTaskLogic);
        if (standardLogic != null)
            SessionAssistant.taskLogic.Remove(standardLogic);
        EventManager.RemoveHandler(standardLogic);

        var animalLogic = new SeamlessAnimalStandardTaskLogic();
        SessionAssistant.taskLogic.Add(animalLogic);
        EventManager.AddHandler(animalLogic);
    }

    public override void SendRewardsAfterConvert(System.Collections.Generic.List<Match3Level.LevelReward> rewards)
    {
        base.SendRewardsAfterConvert(rewards);
        m_eventItem.AddScores(m_CurrentScores.Value, "main_level");
    }

    public bool CanShow()
    {
        // The popup is offered only when a popup name is set and at least one point was scored.
        return !string.IsNullOrEmpty(pointPopup) && m_CurrentScores.Value > 0;
    }

    public void Exit(Action tryAgain, Action exit)
    {
        UITournamentPointPoup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UITournamentPointPoup>(pointPopup);
        popup.ScoreText.text = m_CurrentScores.Value.ToString();
        popup.Init(EventItem);
        popup.OpenPopup(x => {
            if (x.CallbackType == PopupCallbackType.Accepted && tryAgain != null)
            {
                // On retry the score is zeroed before the add below, so that path adds 0.
                m_CurrentScores.Value = 0;
                EventHelper.SafeCall(tryAgain);
            }
            m_eventItem.AddScores(m_CurrentScores.Value, "main_level");
        });
    }


    public void OnAnimalDoMove(Slot targetSlot)
    {
        m_SlotPosition.Value = targetSlot.transform.position;
        m_CurrentScores.Value++;

        // The collect logic is looked up again on each move instead of reusing the value from
        // OnInit.
        _collectLogic = SessionAssistant.logic as CollectLevelLogic;
        if (_collectLogic != null)
        {
            var task = _collectLogic.GetTask(1037);
            if (task != null)
            {
                task.Need++;
            }
        }
    }
}
