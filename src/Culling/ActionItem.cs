/*
 * Culling item that passes each visibility change to a stored callback, so any code can react when
 * its group's visibility changes.
 */
using System;
using UnityEngine;
using CharacterSystem;

namespace Culling
{
    class ActionItem : ICullingItem
    {
        Action<bool> action;

        public ActionItem(Action<bool> action)
        {
            this.action = action;
        }

        public void SetActive(bool value)
        {
            action.SafeCall(value);
        }
    }
}
