/*
 * Level creator window whose buttons load, save, clear or play the level number typed in
 * inputField through the shared CreatorFieldAssistant. When the assistant's Ischanged flag is set,
 * each button instead opens a modal with a formatted message and records the pending action in
 * modalType, and DoModalAction carries it out once confirmed. While enabled, the window subscribes
 * to the assistant's pre-save and load events, copying values between child task panels, the level
 * panel and the field data. Start reloads the level stored in currentLevel, so a creator scene
 * opened after playing shows that level again.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

namespace Match3Engine.Creator
{
	public class UICreatorWindow : UIBaseWindow
	{
		public TMP_InputField inputField;

		public GameObject ModalWindow;
		public Text ModalDinamicText;

		[TextArea(3, 10)]
		public string LoadText;
		[TextArea(3, 10)]
		public string SaveText;
		[TextArea(3, 10)]
		public string ClearText;
		[TextArea(3, 10)]
		public string PlayText;
		[TextArea(3, 10)]
		public string EmptyFieldText;

		public UILevelPanel uiLevelPanel;

		/// <summary>
		/// Action waiting for confirmation. Each button sets it before opening the modal, and
		/// DoModalAction reads it.
		/// </summary>
		private ModalType modalType;

		public void Start()
		{
			if (inputField == null)
			{
				return;
			}
			// -1 means no level is remembered, so the field starts as it is.
			if (CreatorFieldAssistant.currentLevel != -1)
			{
				inputField.text = CreatorFieldAssistant.currentLevel.ToString();

				FastLoadLevel();
			}
		}

		protected void OnEnable()
		{
			CreatorFieldAssistant.OnPreSaveField += OnPreSaveField;
			CreatorFieldAssistant.OnLoadField += OnLoadField;
		}

		protected void OnDisable()
		{
			CreatorFieldAssistant.OnPreSaveField -= OnPreSaveField;
			CreatorFieldAssistant.OnLoadField -= OnLoadField;
		}

		public void OnPreSaveField(Match3Level.FieldData data)
		{
			// Each active UITaskPanel under this window writes its inputs into data before the
			// save. The level panel then writes the balance values.
			foreach (var panel in GetComponentsInChildren<UITaskPanel>())
			{
				panel.SetToField(data);
			}
			uiLevelPanel.SetToField();
		}

		public void OnLoadField(Match3Level.FieldData data)
		{
			foreach (var panel in GetComponentsInChildren<UITaskPanel>())
			{
				panel.SetFromField(data);
			}
			uiLevelPanel.SetFromField();
		}

		public void LoadLevel()
		{
			// The empty-field modal opens and execution continues. With Ischanged set, the
			// non-empty check below keeps the load modal from replacing it. With Ischanged clear,
			// FastLoadLevel does nothing for empty text.
			if (inputField.text == string.Empty)
			{
				ModalWindow.SetActive(true);
				modalType = ModalType.emptyField;
				ModalDinamicText.text = EmptyFieldText;
			}
			if (CreatorFieldAssistant.main.Ischanged)
			{
				if (inputField.text != string.Empty)
				{
					ModalWindow.SetActive(true);
					modalType = ModalType.load;

					var level = int.Parse(inputField.text);
					// LoadText is a format string whose {0} receives the level number.
					ModalDinamicText.text = string.Format(LoadText, level.ToString());
				} 
			}
			else
			{
				FastLoadLevel();
			}
		}

		public void FastLoadLevel()
		{
			if (inputField.text != string.Empty)
			{
				var level = int.Parse(inputField.text);
				CreatorFieldAssistant.main.LoadLevel(level);
				// Clears the unsaved-changes flag so the next load, save or play runs without a
				// prompt.
				CreatorFieldAssistant.main.Ischanged = false;
			}
		}

		public void SaveLevel()
		{
			if (inputField.text == string.Empty)
			{
				ModalWindow.SetActive(true);
				modalType = ModalType.emptyField;
				ModalDinamicText.text = EmptyFieldText;
			}
			if (CreatorFieldAssistant.main.Ischanged)
			{
				if (inputField.text != string.Empty)
				{
					ModalWindow.SetActive(true);
					modalType = ModalType.save;

					var level = int.Parse(inputField.text);
					ModalDinamicText.text = string.Format(SaveText, level.ToString());
				}
			}
			else
			{
				// Without unsaved changes the save runs at once. An empty field was already
				// reported by the modal above.
				if (inputField.text != string.Empty)
				{
					var level = int.Parse(inputField.text);
					CreatorFieldAssistant.main.SaveLevel(level);
					CreatorFieldAssistant.main.Ischanged = false;
				}
			}
		}

		/// <summary>
		/// Clearing ignores the input field. Afterwards Ischanged is set, so a later load, save or
		/// play asks for confirmation first.
		/// </summary>
		public void ClearLevel()
		{
			if (CreatorFieldAssistant.main.Ischanged)
			{
				ModalWindow.SetActive(true);
				modalType = ModalType.clear;

				ModalDinamicText.text = ClearText;
			}
			else
			{
				CreatorFieldAssistant.main.ClearLevel();
				CreatorFieldAssistant.main.Ischanged = true;
			}
		}

		public void PlayLevel()
		{
			if (inputField.text == string.Empty)
			{
				ModalWindow.SetActive(true);
				modalType = ModalType.emptyField;
				ModalDinamicText.text = EmptyFieldText;
			}

			if (CreatorFieldAssistant.main.Ischanged)
			{
				if (inputField.text != string.Empty)
				{
					ModalWindow.SetActive(true);
					modalType = ModalType.play;

					var level = int.Parse(inputField.text);
					ModalDinamicText.text = string.Format(PlayText, level.ToString());
				} 
			}
			else
			{
				if (inputField.text != string.Empty)
				{
					// currentLevel is static, so it outlives the scene load. It is what Start
					// reloads in a creator window.
					CreatorFieldAssistant.currentLevel = int.Parse(inputField.text);
					SceneManager.LoadScene("Match3SceneTester");
					CreatorFieldAssistant.main.Ischanged = false;
				}
			}
		}

		public void ToCreator()
		{
			SceneManager.LoadScene("Match3SceneCreator");
		}

		public void CloseModal()
		{
			ModalWindow.SetActive(false);
		}

		/// <summary>
		/// Carries out the action that the last button stored. inputField is parsed again here, so
		/// text edited while the modal is open is what gets used.
		/// </summary>
		public void DoModalAction()
		{
			switch (modalType)
			{
				case ModalType.load:
					var level = int.Parse(inputField.text);
					CreatorFieldAssistant.main.LoadLevel(level);
					CreatorFieldAssistant.main.Ischanged = false;
					break;

				case ModalType.save:
					var levelS = int.Parse(inputField.text);
					CreatorFieldAssistant.main.SaveLevel(levelS);
					CreatorFieldAssistant.main.Ischanged = false;
					break;

				case ModalType.clear:
					CreatorFieldAssistant.main.ClearLevel();
					CreatorFieldAssistant.main.Ischanged = true;
					break;

				// Confirmed play saves the edited level first, then stores its number and loads
				// the tester scene. The prompt-free path in PlayLevel skips the save because
				// nothing has changed.
				case ModalType.play:
					var levelP = int.Parse(inputField.text);
					CreatorFieldAssistant.main.SaveLevel(levelP);
					CreatorFieldAssistant.main.Ischanged = false;
					CreatorFieldAssistant.currentLevel = int.Parse(inputField.text);
					SceneManager.LoadScene("Match3SceneTester");
					break;
			}

			// The modal closes after every case. emptyField matches no case, so confirming it only
			// closes the modal.
			CloseModal();
		}

		public enum ModalType
		{
			load,
			save,
			clear,
			play,
			emptyField
		}
	}
}
