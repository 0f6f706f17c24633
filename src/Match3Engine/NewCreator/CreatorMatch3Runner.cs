/*
 * Switches the scene between level play and the level creator. OpenCreator ends the session, hides
 * the HUD and sets both camera sizes. One frame later it disables the play assistants, makes the
 * creator assistant FieldAssistant.main and loads CreatorPopup. Returning to play reverses that
 * swap. If the popup window exists, its edited LevelData becomes the origin and a fresh copy of it
 * is loaded. main is a static reference set in Awake, and it is cleared on destroy only by the
 * instance it still points to.
 */
using DG.Tweening;
using Match3Engine.NewCreator;
using Match3Level;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.NewCreator {
    public class CreatorMatch3Runner : MonoBehaviour {
        public static CreatorMatch3Runner main;

        public FieldAssistant fieldAssistant;
        public ControlAssistant controlAssistant;
        public CreatorFieldAssistant creatorFieldAssistant;
        public Camera camera;
        public float orthographicSize = 5f;

        private void Awake() {
            main = this;
        }
        private void OnDestroy() {
            if (main == this) {
                main = null;
            }
        }

        public void OpenCreator() {
            StartCoroutine(OpenCreatorCoroutine());
        }

        IEnumerator OpenCreatorCoroutine() {
            SessionAssistant.main.EndSession();

            HUDController.HideHUD();

            camera.orthographicSize = orthographicSize;
            UIMainController.Instance.Canvas.worldCamera.orthographicSize = orthographicSize;

            // The assistant swap and the popup load happen one frame after the session end and the
            // camera changes.
            yield return null;

            fieldAssistant.enabled = false;
            controlAssistant.enabled = false;
            creatorFieldAssistant.enabled = true;

            // From here on, callers of FieldAssistant.main, including CreatorPopup.ReloadField and
            // GenerateGrid, work with the creator assistant.
            FieldAssistant.main = creatorFieldAssistant;

            UIMainController.Instance.LoadWindow<CreatorPopup>(CreatorPopup.NAME, OpenPopup, OpenMatch3);
        }

        void OpenPopup(CreatorPopup creator) {
            creator.ShowCloseButton();
            creator.PreventWindowEscape(false);
            // The callback passed to OpenPopup routes the popup's close back into OpenMatch3.
            creator.OpenPopup((x) => OpenMatch3(), false);
            creator.OpenData(LevelLoadController.currLevelDataOrigin);
        }

        void OpenMatch3() {
            StartCoroutine(OpenMatch3Coroutine());
        }

        IEnumerator OpenMatch3Coroutine() {
            HUDController.ShowHUD();

            // The creator's field is removed before the play assistants are enabled again.
            creatorFieldAssistant.RemoveField();

            yield return null;

            fieldAssistant.enabled = true;
            controlAssistant.enabled = true;
            creatorFieldAssistant.enabled = false;

            FieldAssistant.main = fieldAssistant;

            if (UIMainController.Instance.HasWindow(CreatorPopup.NAME)) {
                CreatorPopup creatorPopup = UIMainController.Instance.GetWindow<CreatorPopup>(CreatorPopup.NAME);

                // The popup's edited object becomes the origin, so edits made in the creator carry
                // into play.
                LevelLoadController.currLevelDataOrigin = creatorPopup.targetData;
                LevelLoadController.currFieldDataOrigin = creatorPopup.targetData.levelData;

                // Instantiate makes a new copy, so play works on that copy and leaves the origin
                // as it was edited.
                Match3Level.LevelData data = Instantiate(LevelLoadController.currLevelDataOrigin);
                LevelLoadController.currLevelData = data;
                LevelLoadController.currFieldData = data.levelData;

                LevelLoadController.LoadLevel(data.levelData);
            } else {
                // With no creator window present, the current level is loaded instead.
                LevelLoadController.LoadLevel(LevelLoadController.CurrentLevel);
            }
        }
    }
}
