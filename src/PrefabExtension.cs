/*
 * Holds the "OnApplyPrefab" name string and an instance-update hook whose body is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PrefabExtension
{
    static List<int> m_dirtys = new List<int>();

    public static string OnApplyPrefab = "OnApplyPrefab";

    public static void OnPrefabInstanceUpdate(GameObject instance)
    {
    }
}
