/*
 * Shows one of three state objects for a skin according to the building state: building,
 * waiting-for-button, or finished for every other state.
 */
using UnityEngine;

public class BuildingSkinGameObject : MonoBehaviour
{
    public GameObject goBuildingState;
    public GameObject goWaitingForButtonState;
    public GameObject goBuildState;

    /// <summary>
    /// Others are hidden before the chosen one is shown; any unrecognized state falls through to
    /// goBuildState.
    /// </summary>
    public void UpdateByState(Building.State buildingState)
    {
        switch (buildingState)
        {
            case Building.State.Building:
                SetActiveSafely(goWaitingForButtonState, false);
                SetActiveSafely(goBuildState, false);
                SetActiveSafely(goBuildingState, true);
                break;
            case Building.State.WaitingForButton:
                SetActiveSafely(goBuildingState, false);
                SetActiveSafely(goBuildState, false);
                SetActiveSafely(goWaitingForButtonState, true);
                break;
            default:
                SetActiveSafely(goBuildingState, false);
                SetActiveSafely(goWaitingForButtonState, false);
                SetActiveSafely(goBuildState, true);

                break;
        }
    }

    /// <summary>
    /// Lets a skin omit any of the three objects.
    /// </summary>
    private void SetActiveSafely(GameObject go, bool value)
    {
        if (go != null)
        {
            go.SetActive(value);
        }
    }
}
