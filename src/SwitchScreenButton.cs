/*
 * Shows or hides a test-only control depending on whether the running session can move the whole
 * field to the next level, and on click completes the next level's collect goals before moving the
 * field. The coroutine waits for a session to appear, then decides visibility once. The click
 * handler repeats the same checks because the session can change between the two calls.
 */
using Match3Engine;
using System.Collections;
using UnityEngine;

public class SwitchScreenButton : BaseTestObject
{
    public GameObject main;

    public SwitchScreenButton()
    {
    }

    public override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Checks only run when the inherited isTest flag is set; otherwise `main` keeps whatever
    /// active state it already has.
    /// </summary>
    public void OnEnable() {
        if (isTest) {
            StartCoroutine(CheckSessionaAssistant());
        }
    }

    /// <summary>
    /// Polls once per frame until a session logic exists, so enabling this before a session starts
    /// is allowed.
    /// </summary>
    protected IEnumerator CheckSessionaAssistant() {
        while (SessionAssistant.logic == null) {
            yield return null;
        }

        SeamlessMatch3MiniLogic seamlessLogic = SessionAssistant.logic.GetMatch3MiniLogic<SeamlessMatch3MiniLogic>();
        // Shows `main` only when the seamless mini-logic is present and MoveAllLevel is true; a
        // missing logic counts as false.
        if (!seamlessLogic || !seamlessLogic.MoveAllLevel) {
            main.SetActive(false);
        }
        else {
            main.SetActive(true);
        }
    }

    public void OnButtonClick() {
        if (isTest) {
            SeamlessMatch3MiniLogic seamlessLogic = SessionAssistant.logic.GetMatch3MiniLogic<SeamlessMatch3MiniLogic>();
            CollectLevelLogic collectLevelLogic = SessionAssistant.logic as CollectLevelLogic;
            // For each goal of the next level, the first task whose TargetId matches is set to the
            // required count. Goals with no matching task are skipped, and the field is moved
            // afterwards.
            if (seamlessLogic && seamlessLogic.MoveAllLevel && seamlessLogic.NextLevelData != null) {
                for (int i = 0; i < FieldAssistant.main.fieldData.nextLevelSettings.goalsInform.Count; i++) {
                    int goalId = FieldAssistant.main.fieldData.nextLevelSettings.goalsInform[i].id;
                    int needCount = FieldAssistant.main.fieldData.nextLevelSettings.goalsInform[i].count;
                    for (int j = 0; j < collectLevelLogic.TaskList.Count; j++) {
                        if (collectLevelLogic.TaskList[j].TargetId == goalId) {
                            collectLevelLogic.TaskList[j].Collected = needCount;
                            break;
                        }
                    }
                }

                seamlessLogic.MoveFieldToNextLevel();
            }
        }
    }
}
