/*
 * Cross-fades the object's Animation component to a clip over 0.2 seconds when called by name, for
 * example from an animation event.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ChipAnimationEvent : MonoBehaviour
    {
        #region Private Methods

        private void PlayAnimation(string name)
        {
            GetComponent<Animation>().CrossFade(name, 0.2f);
        }

        #endregion
    }
}
