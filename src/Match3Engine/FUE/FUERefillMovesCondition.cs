/*
 * A first-use condition whose Wait coroutine ends immediately without yielding a value.
 */
using System.Collections;
using System.Collections.Generic;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public class FUERefillMovesCondition : FUECondition
    {
        public override IEnumerator Wait()
        {
            yield break;
        }
    }
}
