/*
 * Wait conditions that tell a tutorial step when it is over; actions hand one out through
 * GetActionFinishCondition. Wait is an IEnumerator for a coroutine to yield on. Several subclasses
 * clear the shared isFinished flag on entry and set it once their timer, booster use, popup event
 * or move count is reached.
 */
using Match3Engine;
using UnityEngine;

using System.Collections;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public abstract class FUECondition
    {
        [HideInInspector]
        public bool isFinished;

        public abstract IEnumerator Wait();
    }

    [System.Serializable]
    public class FUEEmptyCondition : FUECondition
    {
        public override IEnumerator Wait()
        {
            // Ends at once, so the step finishes without waiting.
            yield break;
        }
    }


    [System.Serializable]
    public class FUEWaitForSecondsCondition : FUECondition
    {
        public float time;

        public override IEnumerator Wait()
        {
            float currentTime = 0;
            // WaitUntil runs this predicate once per frame, adding that frame's deltaTime. With
            // time 2 it ends after about two seconds, or earlier once the session logic reports
            // finished.
            yield return new WaitUntil(delegate
            {
                currentTime += Time.deltaTime;

                return currentTime >= time || SessionAssistant.logic.IsFinished;
            });
        }
    }

    [System.Serializable]
    public class FUEWaitUntilBoosterWasteStepData : FUECondition
    {
        [SerializeField]
        protected BoosterType boosterType;

        public override IEnumerator Wait()
        {
            isFinished = false;

            // The count is taken before waiting, and only a drop below it ends the wait, so
            // gaining boosters does not count.
            var boosterCount = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType);
            yield return new WaitUntil(
                () => MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) < boosterCount);

            isFinished = true;
        }
    }

    [System.Serializable]
    public class FUEWaitUntilButtonClickedStepData : FUECondition
    {
        public override IEnumerator Wait()
        {
            isFinished = false;

            var popup = FUEController.fueInProgress.popup;
            // Hooks the popup of the tutorial in progress; the wait ends when that popup raises
            // onComplete.
            popup.onComplete += delegate
            {
                isFinished = true;
            };

            yield return new WaitUntil(() => isFinished);
        }
    }

    [System.Serializable]
    public class FUEWaitUntilClickCondition : FUECondition
    {
        [SerializeField]
        protected float time = 20;

        public override IEnumerator Wait()
        {
            isFinished = false;

            UIMatch3FUEWindow popup = FUEController.fueInProgress.popup;
            // Either closing the popup or running past time seconds (20 unless set in the
            // inspector) ends the wait.
            popup.onClose += delegate
            {
                isFinished = true;
            };

            float currentTime = 0;
            yield return new WaitUntil(delegate
            {
                currentTime += Time.deltaTime;

                return currentTime >= time || isFinished;
            });

            // Set again so that a timeout also reads as finished.
            isFinished = true;
        }
    }

    [System.Serializable]
    public class FUEWaitUntilMoveCondition : FUECondition
    {
        [SerializeField]
        protected int movesCount = 1;

        public override IEnumerator Wait()
        {
            isFinished = false;

            int startMovesCount = SessionAssistant.MovesCount;

            // The wait lasts until MovesCount has dropped by movesCount from its start: from 20
            // with movesCount 1, it ends at 19.
            yield return new WaitWhile(delegate
            {
                return startMovesCount - SessionAssistant.MovesCount < movesCount;
            });

            isFinished = true;
        }
    }
}
