/*
 * Task logic for seamless-animal levels that uses its own out-of-moves window, unshuffle exit and
 * quit dialog; the two windows receive the collect logic's main tasks when the session logic is a
 * CollectLevelLogic.
 */
using System;
using System.Collections;
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
	public class SeamlessAnimalStandardTaskLogic : StandardTaskLogic
	{
		#region No Moves Logic

		public override IEnumerator NoMovesRoutine()
		{
			UIOutOfMovesWindow oomw = MonoSingleton<UIMainController>.Instance.GetWindow<UIOutOfMovesWindow>("SeamlessAnimalOutOfMovesWindow");
			if (SessionAssistant.logic as CollectLevelLogic != null)
			{
				oomw.SetData((SessionAssistant.logic as CollectLevelLogic).GetMainTaskList(), (SessionAssistant.logic as CollectLevelLogic).FailsCount);
			
			}
				
			oomw.OpenWindow();
			yield break;
		}

		#endregion

		#region Unshuffle Logic

		public override IEnumerator UnshuffleFinishLevelRoutine()
		{
			MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, true);
			SessionAssistant.main.EndSession();
			
			// The unshuffle exit ends analytics and the session first, then subtracts 3 of the
			// SeamlessAnimal soft currency before leaving the level.
			MonoSingleton<GameController>.Instance.TrySubstractCurrency(3, SoftCurrencyType.SeamlessAnimal);
			
			MonoSingleton<GameController>.Instance.QuitMatch3Level();
			yield break;
		}

		#endregion

		public override void QuitLevel()
		{
			UIQuitMatch3Window quitWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuitMatch3Window>("SeamlessAnimalQuitMatch3Window");
			if (quitWindow)
			{
				CollectLevelLogic logic = SessionAssistant.logic as CollectLevelLogic;
				if (logic != null)
				{
					// Existing task rows are destroyed before SetData fills the container again,
					// so rows from an earlier opening are not shown alongside the new ones.
					foreach (Transform child in quitWindow.TaskItemsContainer)
					{
						UnityEngine.Object.Destroy(child.gameObject);
					}
					quitWindow.SetData(logic.GetMainTaskList());
				}
				quitWindow.OpenWindow();
				MonoSingleton<FieldCamera>.Instance.HideField();
			}
		}
	}
}
