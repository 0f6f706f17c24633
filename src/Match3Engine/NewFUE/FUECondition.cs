/*
 * Base for conditions whose Wait coroutine ends an FUE action; isFinished records completion.
 */
using Assets.Scripts.Cutscene;
using System.Collections;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public abstract class FUECondition
    {
        [HideInInspector]
        public bool isFinished;

        public abstract IEnumerator Wait();
    }
}
