/*
 * Action that always throws an Exception with the configured message, so an action list running it
 * stops at that point.
 */
using System;
using UnityEngine;

namespace Match3Engine.NewCreator
{
    [CreateAssetMenu(fileName = "ExceptionAction", menuName = CreatorConstants.CREATE_ACTION_MENU + "ExceptionAction")]
    public class ExceptionAction : BaseAction
    {
        public string message;

        public override void DoAction()
        {
            throw new Exception(message);
        }
    }
}
