/*
 * Contract with one parameterless callback, OnApplyPrefab, that returns nothing.
 */
using UnityEngine;

public interface IApplyPrefabCallbackListener
{
    void OnApplyPrefab();
}
