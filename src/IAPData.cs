/*
 * Holds one IAPHistory object for saving, with no Apply or Update of its own.
 */
using UnityEngine;

[System.Serializable]
public class IAPData : BaseData
{
    public IAPHistory IAPHistory = new IAPHistory();
}
