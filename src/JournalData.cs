/*
 * Stores no fields, and its Update override does nothing instead of calling BaseData.Update.
 */
using UnityEngine;

[System.Serializable]
public class JournalData : BaseData
{
    public override void Update()
    {
    }
}
