/*
 * An editor shortcut handler: on a frame with a fresh key press, it runs the action of the first
 * key set whose two keys are both held.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Match3Engine.NewCreator {
  public class ToolShortcuts : MonoBehaviour {

    public KeySet[] sets;

    bool pressed;

    void Update() {
      if (Input.anyKeyDown) {
        foreach (var set in sets) {
          bool key1Pressed = Input.GetKey(set.keyCode1);
          bool key2Pressed = Input.GetKey(set.keyCode2);

          if (key1Pressed) {
            if (key2Pressed) {
              set.action.Invoke();
              // Only the first matching set fires, so earlier entries win when combinations
              // overlap.
              return;
            }
          }
        }
      }
    }

    [Serializable]
    public class KeySet {
      public KeyCode keyCode1;
      public KeyCode keyCode2;

      public UnityEvent action;
    }
  }
}
