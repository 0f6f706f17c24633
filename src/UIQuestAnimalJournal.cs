/*
 * Journal variant for one animal area: its quest pack is the assigned area's pack rather than the
 * chapter day, and activation is refused until an animal area is unlocked.
 */
using Assets.Scripts.Quests;

public class UIQuestAnimalJournal : UIQuestJournal
{
    public AnimalAreaData AnimalArea { get; set; }

    public override BaseQuestPack GetCurrentPack()
    {
        return AnimalArea == null ? null : AnimalArea.questPack;
    }

    public override void SetActive(bool active)
    {
        // With no animal area unlocked, only the play buttons are hidden; button handlers and the
        // area notifier are left untouched.
        if (!MonoSingleton<GameController>.Instance.Journal.UnlockAnyAnimalArea())
        {
            playButtonPart.SetActive(false);
            return;
        }

        playButtonPart.SetActive(active);
        foreach (var button in match3Buttons)
        {
            if (active)
                button.OnClick += OnPlayButtonClick;
            else
                button.OnClick -= OnPlayButtonClick;
        }

        if (active && AnimalArea != null)
            MonoSingleton<GameController>.Instance.UINotificationController.RemoveNotifier(
                UINotificationNames.Names.AreasNode,
                AnimalArea.key);
    }
}
