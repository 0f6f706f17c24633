/*
 * Adds or removes an id in the stored custom data set and finishes at once.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class SaveCustomDataAction : ActionNode
    {
        public string id;
        public bool remove;

        public override void Start()
        {
            // The Contains check keeps an id from being added twice.
            if (remove)
                StorageController.Instance.data.customData.s.Remove(id);
            else if (!StorageController.Instance.data.customData.s.Contains(id))
                StorageController.Instance.data.customData.s.Add(id);

            Finish();
        }
    }
}
