/*
 * Component that joins the named culling group in Start and shows or hides its own GameObject as
 * that group's visibility changes.
 */
using UnityEngine;

namespace Culling
{
    public class CullingGroupItem : MonoBehaviour, ICullingItem
    {
        public string groupName;

        protected virtual void Start()
        {
            EnableCulling();
        }

        public void EnableCulling()
        {
            CullingManager.Instance.Add(this, groupName);
        }

        public void DisableCulling()
        {
            CullingManager.Instance.Remove(this, groupName);
        }

        public virtual void SetActive(bool value)
        {
            // A hidden object stays registered, so the group can show it again.
            gameObject.SetActive(value);
        }

    }
}
