/*
 * Plays the conveyor sound after each spent move while the level is still in play. Each drop in
 * the move count restarts a routine. The routine waits briefly, then until the board can wait and
 * show with no collapse pending, and plays the sound only if play is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class TransporterMiniLogic : LevelMiniLogic
    {
        private Coroutine mainRoutine;

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            SessionAssistant.OnMovesCountWasChanged += OnMovesChanged;
            
        }

        private void OnMovesChanged(int prevMoves, int newMoves)
        {
            // Requires moves left and a running, unfinished level, so the move that reaches 0
            // plays nothing.
            if (prevMoves > newMoves && SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished && SessionAssistant.logic.MovesCount > 0)
            {
                // Stopping the previous routine leaves at most one pending sound after quick
                // moves.
                if (mainRoutine != null)
                    StopCoroutine(mainRoutine);
                mainRoutine = StartCoroutine(MainRoutine());
            }
        }

        protected override IEnumerator MainRoutine()
        {
            yield return new WaitForSeconds(0.1f);
            yield return Utils.WaitFor(() => SessionAssistant.main.CanIWaitAndShow() && SessionAssistant.main.collapsing <= 0 , 0.1f);
            if (SessionAssistant.logic.IsPlaying && !SessionAssistant.logic.IsFinished)
            {
                AudioAssistant.Shot("Conveyor_Move");
            }

            yield return null;
        }

        private void OnDestroy()
        {
            // Unsubscribes so the destroyed object receives no more move events.
            SessionAssistant.OnMovesCountWasChanged -= OnMovesChanged;
            ResetAll();
        }

        public override bool IsComplete
        {
            get { return true; }
        }
    }
}
