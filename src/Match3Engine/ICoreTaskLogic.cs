/*
 * Contract for a level task: coroutines for setup, finishing, running out of time or moves, the
 * lizzard run-away, unshuffled finishing and extra boosters, plus hooks for start, quit, first
 * move, rewards before and after conversion, explosive chain ends, collected items and session
 * end. It is an event handler, comparable with other tasks, and carries a settable Prior value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Match3Engine.Core.EventSystem;
using Match3Level;
using UnityEngine;

namespace Match3Engine
{
  public interface ICoreTaskLogic : IEventHandler, IComparable<ICoreTaskLogic>
  {
    int Prior { get; set; }

    IEnumerator LevelSetupRoutine();

    IEnumerator FinishLevelRoutine();

    IEnumerator NoTimeRoutine();

    IEnumerator NoMovesRoutine();

    IEnumerator LizzardRunAwayRoutine();

    IEnumerator UnshuffleFinishLevelRoutine();

    void StartLevel();

    void QuitLevel();

    IEnumerator SetExtraBoosters();

    void FirstMove();

    void SendRewardsAfterConvert(List<LevelReward> rewards);

    void SendRewardsBeforeConvert(List<LevelReward> rewards);

    void ExplosiveChainEnd(Vector3 pos, int length);

    void AddCollectItem(int slotId, int count);

    void EndSession();
  }
}
