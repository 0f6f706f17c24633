/*
 * Holds ActionStage items, which it fills into a list passed by ref or looks up by name.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using UnityEngine;

public interface IStagesContainer
{
    void GetActionStages(ref List<ActionStage> stages);

    ActionStage GetStageByName(string stageName);
}
