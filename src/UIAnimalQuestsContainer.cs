/*
 * A quest container for a single animal area, marked Obsolete so that any use of it raises a
 * compiler warning. It replaces the available-quest list with the pack's available groups and adds
 * an element for each.
 */
using System;

[Obsolete("Окно больше не используется, так-как в журнале одна вкладка для всех квестов.")]
public class UIAnimalQuestsContainer : UIQuestsContainer
{
	public override void AddAvalailableQuests(bool needAnimation)
    {
		_availableQuests = QuestPack.GetAvailableQuestGroups();
        foreach(var questGroup in _availableQuests)
        {
            AddQuestElement(questGroup, needAnimation);
        }
    }
}
