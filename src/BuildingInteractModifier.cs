/*
 * Base interaction modifier that, on each StartInteract, loads an IdleObject asset by objectName
 * from the building-interaction bundle and collects its action stages. Stages are expanded into an
 * array where each appears as many times as its weight, so a uniform random index gives a weighted
 * pick. The virtual Action hook runs only when loading succeeds; subclasses use stagesByWeight
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using UnityEngine;

[RequireComponent(typeof(BuildingInteract))]
public class BuildingInteractModifier : BaseBuildingInteractModifier
{
    public string objectName;

    /// <summary>
    /// Rebuilt on every Init call.
    /// </summary>
    [NonSerialized] public List<ActionStage> stages;
    [NonSerialized] public ActionStage[] stagesByWeight;

    private IdleObject idleObject;

    public override void StartInteract()
    {
        if (Init())
        {
            Action();
        }
    }

    /// <summary>
    /// Returns false and logs when the asset is missing or the stage weights add up to zero;
    /// otherwise true.
    /// </summary>
    public bool Init()
    {
        stages = new List<ActionStage>();
        idleObject = MonoSingleton<AssetBundlesLoader>.Instance
            .GetActionAsset("BuildingInteractScriptableObjects", objectName, "settings") as IdleObject;
        if (idleObject)
        {
            idleObject.GetActionStages(ref stages);

            // Weights 2 and 1 for stages A and B give [A, A, B], so A is picked two times in
            // three.
            if (stages.Count > 1)
            {
                int weightSum = stages.Select(s => s.Weight).Sum();
                if (weightSum == 0)
                {
                    Debug.LogException(new Exception(string.Format("{0} sum of weights is 0", idleObject.name)));
                    return false;
                }

                stagesByWeight = new ActionStage[weightSum];
                int j = 0;
                for (int i = 0; i < stages.Count; i++)
                {
                    for (int k = 0; k < stages[i].Weight; k++)
                    {
                        stagesByWeight[j] = stages[i];
                        j++;
                    }
                }
            }
            else if (stages.Count > 0)
            {
                // A single stage is used regardless of its weight.
                stagesByWeight = stages.ToArray();
            }

            return true;
        }

        Debug.LogException(new MissingReferenceException(
            "BuildingInteractScriptableObjects/" + objectName + " Transform:" + transform.name));
        return false;
    }

    protected virtual void Action()
    {
    }
}
