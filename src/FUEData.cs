/*
 * Keeps the names of completed FUEs without duplicates. SaveFue adds only unseen names, and
 * ResetFue and ResetAllFue remove them. Apply and Update just defer to BaseData.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FUEData : BaseData
{
    public List<string> match3FUEs = new List<string>();
    
    public override void Apply()
    {
        base.Apply();
    }

    public override void Update()
    {
        base.Update();
    }

    public void SaveFue(string fue)
    {
        if (!match3FUEs.Contains(fue))
        {
            match3FUEs.Add(fue);
        }
    }

    public bool IsFueCompleted(string name)
    {
        return match3FUEs.Contains(name);
    }

    public void ResetFue(string name)
    {
        match3FUEs.Remove(name);
    }

    public void ResetAllFue()
    {
        match3FUEs.Clear();
    }
}
