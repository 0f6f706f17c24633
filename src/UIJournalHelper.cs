/*
 * Journal hint panels. The abstract base fetches the journal window from the main controller when
 * none is assigned. UIJournalHelper caches availability flags in UpdateConditions. UpdateHelper
 * combines those flags with the open tab and the animal journal's current pack to pick a localized
 * message, the buttons and whether to open. UpdateConditions must therefore run first for current
 * flags, and each button switches tab and hides the panel.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

public abstract class UIBaseJournalHelper : MonoBehaviour
{
	[SerializeField] protected UIQuestJournalWindow journalWindow;

	public abstract void UpdateConditions();
	public abstract void UpdateHelper();
	
	public abstract void Close();
	public abstract void Open();
	
	/// <summary>
	/// Awake fills journalWindow only when the serialized reference is empty.
	/// </summary>
	public void Awake()
	{
		if (!journalWindow)
			journalWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal");
	}
}

public class UIJournalHelper : UIBaseJournalHelper
{
	[Space]
	[SerializeField] private TMP_Text description;
	[SerializeField] private GameObject buttonsPanel;
	[SerializeField] private GameObject storyButton;
	[SerializeField] private GameObject areasButton;
	[SerializeField] private GameObject trainingButton;
	
	[Space]
	[Tooltip("При клике на любой заблокированный загон")]
	[SerializeField] private string lockedAreaKey;

	[Tooltip("Если закончен загон N, и открыт другой загон")]
	[SerializeField] private string areaFinishedKey;

	[Tooltip("Если закончен загон N, и не открыт загон N+1")]
	[SerializeField] private string areaFinishedAndAnyLockedKey;

	[Tooltip("Если закончена сюжетная линия, но есть открытые загоны")]
	[SerializeField] private string storyFinishedKey;

	[Tooltip("Если закончена сюжетная линия и загоны")]
	[SerializeField] private string allQuestsFinishedKey;

	/// <summary>
	/// Starts true, and UpdateConditions changes it only when exactly one quest is available;
	/// otherwise the previous value stays.
	/// </summary>
	private bool storyIsAvailable = true;
	private bool animalAreasIsAvailable;
	private bool animalAreasAnyLocked;
	private bool trainingIsAvailable;

	/// <summary>
	/// A reused list, refilled by reference on each UpdateConditions.
	/// </summary>
	protected List<Assets.Scripts.Quests.Quest> m_CashedQuests = new List<Quest>(64);
	
	public override void UpdateConditions()
	{
		// Hides the panel and its buttons first; UpdateHelper decides later whether to show it.
		Close();

		QuestSystem.Instance.GetAllAvailableQuests(ref m_CashedQuests);
		if (m_CashedQuests.Count == 1)
		{
			// With a single available quest, the story counts as unfinished unless that quest is
			// the settings' maxQuest.
			storyIsAvailable = m_CashedQuests.First().Id != ResourceManager.GetGameSettings().maxQuest;
		}

		// True when any unlocked area still has an available quest in its pack.
		animalAreasIsAvailable = GameController.Instance.Journal.GetAllJournalAnimalAreas().Any(area => area.Unlocked && QuestSystem.Instance.GetAnimalAreaPack(area.Id).AnyAvailableQuest());
		animalAreasAnyLocked = GameController.Instance.Journal.AnyLockedAnimalArea();

		trainingIsAvailable = Training.TrainingController.Instance.IsAnyTrainingAvailable();
	}
	
	public override void UpdateHelper()
	{
		// Every path starts hidden, so an early return leaves the panel closed.
		Close();
		
		var showHelper = false;
		var journalTab = journalWindow.TabGroup.GetTab("Quests") as NewJournal.UIQuestTab;

		// Nothing shows unless the Quests tab is a UIQuestTab.
		if (!journalTab)
			return;

		var journal = journalTab.QuestJournals.Find(x => x is UIQuestAnimalJournal) as UIQuestAnimalJournal;
		
		Assets.Scripts.Quests.BaseQuestPack pack = null;
		
		var anyAvailable = false;
		var openedTabId = 0;
		
		var currentTab = journalWindow.TabGroup.GetCurrentOpenedTab(out openedTabId);
		
		if (currentTab == null)
			return;

		var showButtonsPanel = false;
		
		// With an animal journal present, the hint stays hidden on the Quests tab while the story
		// is available. It also stays hidden on the Animal tab while the current pack has an
		// available quest.
		if (journal)
		{
			pack = journal.GetCurrentPack();
			anyAvailable = pack != null && pack.AnyAvailableQuest();
			if(currentTab.Id == "Quests" && storyIsAvailable)
				return;

			if(currentTab.Id == "Animal")
				if(anyAvailable && pack != null)
					return;
		}

		// Training availability turns on its button and the buttons panel. The exception is a tab
		// other than Quests or Animal reaching the last branch, which closes everything again.
		if (trainingIsAvailable)
		{
			trainingButton.SetActive(true);
			showButtonsPanel = true;
		}

		// When both story and areas are finished, the all-finished message shows on any tab, ahead
		// of the tab checks.
		if (!storyIsAvailable && !animalAreasIsAvailable)
		{
			showHelper = true;
			description.text = Language.Get(allQuestsFinishedKey, "Journal");
			transform.SetAsLastSibling();
		}
		
		
		else if (currentTab.Id == "Quests")
		{
			if (!storyIsAvailable && animalAreasIsAvailable)
			{
				showHelper = true;
				description.text = Language.Get(storyFinishedKey, "Journal");
				transform.SetAsLastSibling();
				showButtonsPanel = true;
			}
		}
		
		else if (currentTab.Id == "Animal")
		{
			// Animal tab with the story open and a finished current pack. The locked variant shows
			// only when no unlocked area has quests and some area is locked; otherwise the
			// area-finished text shows. A story button is added either way.
			if (storyIsAvailable && !anyAvailable && pack != null)
			{
				if (!animalAreasIsAvailable && animalAreasAnyLocked)
				{
					description.text = Language.Get(areaFinishedAndAnyLockedKey, "Journal");
				}
				else
				{
					description.text = Language.Get(areaFinishedKey, "Journal");
				}
				
				showHelper = true;
				storyButton.SetActive(true);
				showButtonsPanel = true;
			}
			else if (pack == null)
			{
				// No current pack: with the story open, the locked-area text and story button
				// show; otherwise only the story-finished text.
				if (storyIsAvailable)
				{
					description.text = Language.Get(lockedAreaKey, "Journal");
					storyButton.SetActive(true);
					showButtonsPanel = true;
				}
				else
				{
					description.text = Language.Get(storyFinishedKey, "Journal");
				}

				showHelper = true;
			}
			else
			{
				// This remaining Animal case is a finished story with a current pack that has no
				// available quest.
				showHelper = true;
				description.text = Language.Get(areaFinishedKey, "Journal");
			}
		}
		else
		{
			// Other tabs get no hint unless the all-finished case above matched.
			Close();
			return;
		}
		
		buttonsPanel.SetActive(showButtonsPanel);
		if (showHelper)
			Open();
	}

	
	public void OnStoryButtonClick()
	{
		// Each tab button switches the journal tab and then hides the hint.
		journalWindow.TabGroup.OpenTab("Quests");
		Close();
	}
	
	public void OnAreasButtonClick()
	{
		journalWindow.TabGroup.OpenTab("Animal");
		Close();
	}
	
	public void OnTrainingButtonClick()
	{
		journalWindow.TabGroup.OpenTab("Training");
		Close();
	}
	
	public override void Close()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
		
		// Close resets every button, so each UpdateHelper enables only the buttons its branch
		// picks.
		if (storyButton.activeSelf)
		{
			storyButton.SetActive(false);
		}

		if (areasButton.activeSelf)
		{
			areasButton.SetActive(false);
		}
		
		if (trainingButton.activeSelf)
		{
			trainingButton.SetActive(false);
		}
	}

	public override void Open()
	{
		// Moves to the last sibling on every Open, even when already active, so it draws above its
		// siblings.
		gameObject.transform.SetAsLastSibling();
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
	}
}
