/*
 * Activates every child control of a mobile input rig, in edit mode too, and makes sure the scene
 * has an EventSystem.
 */
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
[ExecuteInEditMode]
    public class MobileControlRig : MonoBehaviour
    {
        private void OnEnable()
        {
            CheckEnableControlRig();
        }

        private void Start()
        {
            // Without an EventSystem the UI controls receive no input, so one is created with a
            // StandaloneInputModule.
            var system = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
            if (system == null)
            {
                var eventSystem = new GameObject("EventSystem");
                eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
                eventSystem.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
            }
        }

        private void CheckEnableControlRig()
        {
            EnableControlRig(true);
        }

        private void EnableControlRig(bool enabled)
        {
            // Iterating a Transform visits its direct children only.
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(enabled);
            }
        }
    }
}
