/*
 * Scene settings whose BuildingsSettings depend on an A/B test. The variant for scenarioID selects
 * buildingsSettingsVariant when it equals 1, and the base buildingsSettings for any other value,
 * such as 0 or 2. The test is queried on every read of the property.
 */
using BuildingSettingsSpace;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Objects/SceneSettingsWithABBuildings")]
public class SceneSettingsWithABBuildings : SceneSettings
{
    [Header("AB")] public string scenarioID;

    public override BuildingsSettings BuildingsSettings
    {
        get
        {
            ABTestController abTest = ResourceManager.GetABTestController();
            int variant = abTest.GetVariant(scenarioID);

            if (variant == 1)
            {
                return buildingsSettingsVariant.GetSource();
            }

            return buildingsSettings.GetSource();
        }
    }

    [SerializeField] protected AssetBundleBuildingsSettings buildingsSettingsVariant;
}
