/// <summary>
/// Quit-confirmation window for levels that cost SeamlessAnimal soft currency, with an empty
/// reaction to infinite-lives changes. Exit closes the window, ends match-3 analytics and the
/// engine session, charges 3 units, then opens the TryLevelAgain window if at least 3 units remain,
/// otherwise runs the no-lives offer check and quits the level. ForceExit makes the same charge and
/// quits directly, with no retry branch.
/// </summary>
public class UISeamlessAnimalQuitMatch3Window : UIQuitMatch3Window
{
    public override void OnInfinityLivesChanged(bool isInfinityLives)
    {
    }

    protected override void Exit()
    {
        this.CloseWindow();
        MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, true);
        Match3Engine.SessionAssistant.main.EndSession();
        // The balance check below runs after this charge, so a player holding 5 ends with 2 and
        // skips the retry window.
        MonoSingleton<GameController>.Instance.TrySubstractCurrency(3, SoftCurrencyType.SeamlessAnimal);
        if (MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.SeamlessAnimal) >= 3)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            window.OpenWindow();
            return;
        }
        this.CheckForNoLivesSpecialOffer();
        MonoSingleton<GameController>.Instance.QuitMatch3Level();
    }

    protected override void ForceExit()
    {
        // The second argument is false here, while Exit passes true.
        MonoSingleton<Match3AnalyiticsController>.Instance.EndMatch3(false, false);
        Match3Engine.SessionAssistant.main.EndSession();
        MonoSingleton<GameController>.Instance.TrySubstractCurrency(3, SoftCurrencyType.SeamlessAnimal);
        this.CloseWindow();
        MonoSingleton<GameController>.Instance.QuitMatch3Level();
    }

    protected override void CheckForNoLivesSpecialOffer()
    {
        if (MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.SeamlessAnimal) >= 3)
        {
            return;
        }
        if (MonoSingleton<GameController>.Instance.IsAnyBoosterExists())
        {
            return;
        }
    }

    protected override void ShowNoLivesSpecialOffer()
    {
        // Picks a random special offer tagged for the NoLives location.
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowRandomSpecialOffer(SpecialOfferLocation.NoLives);
    }
}
