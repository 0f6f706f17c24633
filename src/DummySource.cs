/*
 * A placeholder product source: DoAction does nothing and the balance is always 0.
 */
using UnityEngine;

public class DummySource : Products.ProductSource
{
    #region Fields
    [SerializeField] protected AssetBundleGameObject m_Prefab; 
    #endregion
    
    #region Methods
    public override void DoAction(int count) { }
    public override int GetProductBalance() => 0;
    #endregion
    public override UIBaseProduct GetUI()
    {
        // With an empty prefab name no UI is built; unlike the other sources there is no fallback
        // lookup under RewardPrefabs.
        if (string.IsNullOrEmpty(m_Prefab.name))
            return null;

        GameObject _SourcePrefabTyped = m_Prefab.GetSource();
        if (_SourcePrefabTyped)
            return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

        return null;
    }
}
