/// <summary>
/// Runs the base match-3 button action when the player has a team; otherwise it opens TeamWindow
/// and records tournament_window as the join trigger.
/// </summary>
public class UITeamTournamentMatch3Button : UIAdditionalMatch3Button
{
    public override void OnClickButton()
    {
        if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
        {
            base.OnClickButton();
            return;
        }

        UITeamWindow windowByName = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamWindow>("TeamWindow");
        windowByName.OpenWindow();
        DTOJoinTeam.triggeredByAction = "tournament_window";
    }
}
