/*
 * Reward notification that, when selected, switches the main scene to the configured scene before
 * running the base selection; an empty sceneName skips the switch.
 */
using UnityEngine;

public class UISceneAndRewardEventNotification : UIRewardEventNotification
{
    [Header("Scene")]
    public string sceneName;

    public override void Init(InGameEvents.EventItem item)
    {
        base.Init(item);
        m_rewardPart = (item as InGameEvents.CompositeEventItem)?.GetPart<RewardPart>();
    }

    protected override void UpdateTimerText()
    {
        if (m_rewardPart == null)
            return;

        base.UpdateTimerText();

        if (!m_rewardPart.IsAvailable)
        {
            gameObject.SetActive(false);
        }
    }

    public override void OnSelect()
    {
        if (!string.IsNullOrEmpty(sceneName))
        {
            // Comparing with the current main scene means selecting while already in that scene
            // does not reload it.
            if (!MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName.Equals(sceneName))
            {
                MonoSingleton<SceneLoader>.Instance.ChangeMainScene(sceneName);
            }
        }

        // Runs after any scene change request, and also when no scene is set.
        base.OnSelect();
    }
}
