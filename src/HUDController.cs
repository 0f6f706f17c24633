/*
 * Singleton HUD for the match-3 level screen. While enabled with a GameController present, it
 * mirrors hearts, infinite lives and soft currency through events subscribed in OnEnable and
 * removed in OnDisable. Its static methods act as a facade: each checks for an instance and
 * forwards to the progress panel, energy bar, booster buttons or tweened panels. Level, moves and
 * time-left values are stored in static fields even when no instance exists. The task panel hides
 * the HUD, then reopens it after the window's autoHideDelay.
 */
using System;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUDController : MonoSingleton<HUDController> {
  public UICurrencyController currencyController;
  public TMP_Text heartsCountTextElement;
  public TMP_Text heartsTimerTextElement;
  public TMP_Text heartsFullTextElement;
  public GameObject ShufflePopup;
  public GameObject ExplosionChainPopup;
  /// <summary>
  /// One updater serves both the heart-recovery and infinite-lives countdowns; each start is
  /// preceded by StopUpdater, so only one callback writes heartsTimerTextElement at a time.
  /// </summary>
  public UIUpdater timerUpdater;

  public UITweenMoveAnimation ProgressPanelTrans;
  public UITweenMoveAnimation EnergyPanelTrans;
  public UITweenMoveAnimation BoosterPanelTrans;
  public UITweenMoveAnimation SettingsPanelTrans;
  public UITweenMoveAnimation UserPanelTrans;
  public UITweenMoveAnimation BoughtBoosterPanelTrans;
  public UIBoughtBoosterPanel BoughtBoosterPanel;
  public UILevelProgressPanel ProgressPanel;
  public EnergyBar EnergyBarSlider;
  public HammerBoosterButton hammerButton;
  public GloveBoosterButton gloveButton;
  public CrossRocketBoosterButton crossRocketButton;
  public Toggle PauseButton;
  public Button QuitButton;

  public Button HammerBoosterButton;
  public Button GloveBoosterButton;

  public UITweenWindowAnimation BlackCarpet;
  public UITweenMoveAnimationWithDisable characterWin;
  public UITweenMoveAnimationWithDisable characterLose;
  public Spine.Unity.SkeletonAnimation characterWinSkeleton;
  public Image infinityLivesIcon;
  public UITweenMoveAnimationWithDisable SkipEndButtonTrans;

  /// <summary>
  /// Written by SetLevelNum, SetMovesCount and SetTimeLeft before the instance check, so the last
  /// value is kept when no instance exists; moves is read back by GetMovesCount.
  /// </summary>
  protected static int level = 0;
  protected static int score = 0;
  protected static int moves = 0;
  protected static float timeLeft = 0;

  /// <summary>
  /// Set true by ShowInventory and false by HideInventory.
  /// </summary>
  public bool inventory;

  /// <summary>
  /// Set true by ShowHUD and false by HideHUD.
  /// </summary>
  public bool hud;

  public RectTransform SpecialItemsRoot;

  protected UIGameWindow m_GameWindow;
  /// <summary>
  /// Static, set by SetTaskPanel or ShowTaskPanel and cleared by mHideTaskPanel; non-null means a
  /// task panel is still waiting to close.
  /// </summary>
  private static UITaskPanelWindow _taskPanelWindow;
  public TMP_Text ABGroupText;
  public GameObject taskPanelAnimation;

  /// <summary>
  /// Without a GameController this returns before any subscription, so m_GameWindow stays null and
  /// OnDisable's own guard skips the matching cleanup.
  /// </summary>
  private void OnEnable() {
    if (!GameController.HasInstance) return;
    m_GameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
    // hide gameUI for a first
    m_GameWindow.HideHUDElements();
    // infinity lives
    OnInfiniteLivesChanged(GameController.Instance.IsInfiniteLives);
    // add time changes handlers
    GameController.Instance.HeartsChanged += OnHeartsChanged;
    // add handlers
    GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
    GameController.Instance.OnIsInfiniteLivesChange += OnInfiniteLivesChanged;
    // GenerateCurrency runs first because the loop below reads currencyController.items.
    currencyController.GenerateCurrency();
    // Feeds each currency's current value through the change handler with Old equal to New, so
    // labels show live amounts without waiting for a real change event.
    foreach( var currencyItem in currencyController.items ) {
      var type = currencyItem.Value.type;
      OnCurrencyChanged( type, new ValueChangedArgs<int> {
        Old = GameController.Instance.GetCurrency( type ),
        New = GameController.Instance.GetCurrency( type ),
      } );
    }
  }

  /// <summary>
  /// Unsubscribes the same three method groups added in OnEnable, shows the game window's HUD
  /// elements again if it was found, and slides the inventory panels out.
  /// </summary>
  protected void OnDisable() {
    if ( !GameController.HasInstance ) return;
    GameController.Instance.HeartsChanged -= OnHeartsChanged;
    GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
    GameController.Instance.OnIsInfiniteLivesChange -= OnInfiniteLivesChanged;
    if ( m_GameWindow ) {
      m_GameWindow.ShowHUDElements();
    }
    HideInventory();
  }

  /// <summary>
  /// The event arguments are ignored; any hearts change rebuilds the whole hearts display for the
  /// current mode.
  /// </summary>
  private void OnHeartsChanged( ValueChangedArgs<int> args ) {
    OnInfiniteLivesChanged( GameController.Instance.IsInfiniteLives );
  }

  private void OnCurrencyChanged( SoftCurrencyType type, ValueChangedArgs<int> args ) {
    currencyController.GetCurrencyItem( type ).SetText( args.New.ToString() );
  }

  /// <summary>
  /// Infinite mode shows the icon and a countdown to the end of infinite lives; otherwise the heart
  /// count is shown with either a recovery timer or the full label.
  /// </summary>
  private void OnInfiniteLivesChanged( bool infiniteLives ) {
    infinityLivesIcon.gameObject.SetActive( infiniteLives );
    heartsCountTextElement.gameObject.SetActive( !infiniteLives );
    if ( infiniteLives )
      UpdateInfinityLives();
    else
      UpdateHeartsCount();
  }
  
  private void UpdateInfinityLives() {
    if ( GameController.HasInstance ) {
      timerUpdater.StopUpdater();
      timerUpdater.StartUpdater(
        () => { heartsTimerTextElement.text = GetInfinityLivesTimeLeftString(); },
        1f );
    }
  }

  /// <summary>
  /// Below the hearts limit, the timer shows the time left until the next heart recovers; at the
  /// limit, the timer stops and the full label replaces it.
  /// </summary>
  private void UpdateHeartsCount() {
    if ( GameController.HasInstance ) {
      heartsCountTextElement.text = GameController.Instance.GetHearts().ToString();
      if ( !GameController.Instance.IsHeartsLimitReached() ) {
        heartsFullTextElement.gameObject.SetActive( false );
        heartsTimerTextElement.gameObject.SetActive( true );
        timerUpdater.StopUpdater();
        timerUpdater.StartUpdater(
          () => { heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString(); },
          1f );
      }
      else {
        // stop the timer
        timerUpdater.StopUpdater();
        heartsFullTextElement.gameObject.SetActive( true );
        heartsTimerTextElement.gameObject.SetActive( false );
      }
    }
  }

  private string GetInfinityLivesTimeLeftString() {
    return GetTimeFormat( GameController.Instance.GetInfinityLivesTimeLeft() );
  }

  private string GetHeartRecoveryTimeLeftString() {
    return GetTimeFormat( GameController.Instance.GetHeartRecoveryTimeLeft() );
  }

  /// <summary>
  /// Hours are shown only when not zero: 125 seconds gives "02:05", 3725 gives "01:02:05". Whole
  /// days count as hours, so 90000 seconds shows "25:00:00".
  /// </summary>
  private string GetTimeFormat( int seconds ) {
    var timeSpan = new TimeSpan( 0, 0, seconds );
    return (int)timeSpan.TotalHours == 0 ? $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}" :
                                 $"{(int)timeSpan.TotalHours:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
  }

  /// <summary>
  /// The pause toggle is forced off before it becomes non-interactable, so the game is not left
  /// paused with no way to unpause.
  /// </summary>
  public static void DisableButtons() {
    if ( HasInstance ) {
      Instance.PauseButton.isOn = false;
      Instance.PauseButton.interactable = false;
      Instance.QuitButton.interactable = false;
      DisableBoosterButton();
    }
  }

  /// <summary>
  /// Booster buttons are not simply switched on: EnableBoosterButton applies each booster's lock
  /// state again.
  /// </summary>
  public static void EnableButtons() {
    if ( HasInstance ) {
      Instance.PauseButton.interactable = true;
      Instance.QuitButton.interactable = true;
      EnableBoosterButton();
    }
  }

  /// <summary>
  /// Stops coroutines on this behaviour and zeroes the energy bar and progress panel; the static
  /// level and moves fields are not touched, so GetMovesCount still returns the last value set.
  /// </summary>
  public static void ResetToInitialState() {
    if ( Instance != null ) {
      Instance.StopAllCoroutines();
      Instance.EnergyBarSlider.SetFilled( 0 );
      Instance.ProgressPanel.SetLevelNum( 0 );
      Instance.ProgressPanel.SetMovesCount( 0 );
      Instance.ProgressPanel.ResetAll();
    }
  }

  public static void ResetProgress() {
    if ( Instance != null ) {
      Instance.ProgressPanel.ResetAll();
    }
  }

  /// <summary>
  /// Returns null when no HUD instance exists.
  /// </summary>
  public static EnergyBar GetEnergyBar() {
    if ( Instance != null ) {
      return Instance.EnergyBarSlider;
    }
    return null;
  }

  /// <summary>
  /// Any running carpet animation is stopped before the object is activated, so the open animation
  /// starts from a stopped state.
  /// </summary>
  public void BlurSlots() {
    BlackCarpet.StopAnimation();
    BlackCarpet.gameObject.SetActive( true );
    BlackCarpet.PlayOpenAnimation();
  }

  /// <summary>
  /// After the close animation starts, every SpriteRenderer under each cached Water item is set
  /// back to white; nothing is recolored when no Water is cached.
  /// </summary>
  public void UnblurSlots() {
    BlackCarpet.PlayCloseAnimation();
    if ( FieldAssistant.main.HasCachedItems( typeof( Water ) ) ) {
      foreach ( MonoBehaviour water in FieldAssistant.main.GetCachedItems( typeof( Water ) ) ) {
        foreach ( SpriteRenderer particleRenderer in water.GetComponentsInChildren<SpriteRenderer>() ) {
          particleRenderer.color = Color.white;
        }
      }
    }
  }

  public static void SetLevelNum( int levelNum ) {
    HUDController.level = levelNum;
    if ( Instance != null ) {
      Instance.ProgressPanel.SetLevelNum( levelNum );
    }
  }

  /// <summary>
  /// The alert glow is on at five moves or fewer: a count of 6 turns it off, and 5 or 0 turn it on.
  /// </summary>
  public static void SetMovesCount( int count ) {
    HUDController.moves = count;
    if ( Instance != null ) {
      Instance.ProgressPanel.SetMovesCount( count );
      Instance.ProgressPanel.AlertsGlow.SetActive(count <= 5);
    }
  }
  
  /// <summary>
  /// Outside a test the label is always hidden; in a test it is shown only for AB levels with
  /// abGroup as its text. A hidden label keeps its previous text.
  /// </summary>
  public static void SetABGroupText(bool isTest, bool isAbLevel, string abGroup){
    if(!Instance) return;
    if(!isTest){
      Instance.ABGroupText.gameObject.SetActive(false);
      return;
    }
    Instance.ABGroupText.gameObject.SetActive(isAbLevel);
    if(isAbLevel)
      Instance.ABGroupText.text=abGroup;
  }

  public static int GetMovesCount() {
    return moves;
  }

  public static void SetTimeLeft( float time ) {
    HUDController.timeLeft = time;
    if ( Instance != null ) {
      Instance.ProgressPanel.SetTimeLeft( HUDController.timeLeft );
    }
  }

  public static void SetTimeLimitMode( bool enabled ) {
    if ( Instance != null ) {
      Instance.ProgressPanel.SetTimeLimitMode( enabled );
    }
  }

  /// <summary>
  /// Adds a collect slot for the chip with progress 0 out of needChips.
  /// </summary>
  public static void AddSlotToCollectPanel( int chipId, int needChips ) {
    if ( Instance != null ) {
      UICollectTaskInfo task = Instance.ProgressPanel.AddSlot( chipId );
      task.SetData( 0, needChips );
    }
  }

  /// <summary>
  /// Adds a collect slot starting at 0, using the single-argument SetData.
  /// </summary>
  public static void AddSlotToCollectPanel( int chipId ) {
    if ( Instance != null ) {
      UICollectTaskInfo task = Instance.ProgressPanel.AddSlot( chipId );
      task.SetData( 0 );
    }
  }

  /// <summary>
  /// Null means either no HUD instance or no slot with that id.
  /// </summary>
  public static Vector3? GetCollectPanelSlotPos( int id ) {
    if ( Instance != null ) {
      UICollectTaskInfo task = Instance.ProgressPanel.GetSlot( id );
      if ( task != null ) {
        return task.GetPos();
      }
    }
    return null;
  }

  /// <summary>
  /// Does nothing when no slot with that id exists.
  /// </summary>
  public static void SetCollectPanelSlotData( int id, int count, int need ) {
    if ( Instance != null ) {
      UICollectTaskInfo task = Instance.ProgressPanel.GetSlot( id );
      if ( task != null ) {
        task.SetData( count, need );
      }
    }
  }

  public static void SetCollectPanelSlotData( int id, int count ) {
    if ( Instance != null ) {
      UICollectTaskInfo task = Instance.ProgressPanel.GetSlot( id );
      task.SetData( count );
    }
  }

  /// <summary>
  /// The score value goes straight to the energy bar fill.
  /// </summary>
  public static void SetScore( float score ) {
    if ( Instance != null ) {
      Instance.EnergyBarSlider.SetFilled( score );
    }
  }

  /// <summary>
  /// Starts rotated 224 degrees around Z, then rotation to zero and scaling to 1 run in parallel
  /// over 0.6 s (Join). The scale starts from whatever the popup last had, which is 0.01 after
  /// HideShufflePopup.
  /// </summary>
  public static void ShowShufflePopup() {
    if ( HUDController.Instance ) {
      HUDController.Instance.ShufflePopup.SetActive( true );
      var seq = DOTween.Sequence();
      HUDController.Instance.ShufflePopup.transform.rotation = Quaternion.AngleAxis( 224, Vector3.forward );
      seq.Append( HUDController.Instance.ShufflePopup.transform.DORotate( Vector3.zero, 0.6f ) );
      seq.Join( HUDController.Instance.ShufflePopup.transform.DOScale( 1f, 0.6f ) );
    }
  }

  /// <summary>
  /// Reverses the show tween: it rotates back to 224 on Z and shrinks to 0.01 over 0.6 s, then
  /// deactivates the popup once the sequence completes.
  /// </summary>
  public static void HideShufflePopup() {
    if ( HUDController.Instance ) {
      var seq = DOTween.Sequence();
      seq.Append( HUDController.Instance.ShufflePopup.transform.DORotate( Vector3.forward * 224, 0.6f ) );
      seq.Join( HUDController.Instance.ShufflePopup.transform.DOScale( 0.01f, 0.6f ) );
      seq.OnComplete( () => {
        HUDController.Instance.ShufflePopup.SetActive( false );
      } );
    }
  }

  /// <summary>
  /// Each call creates a new popup under the UI windows root; z is zeroed and position and chain
  /// length are set before ShowElement runs.
  /// </summary>
  public static void ShowExplosionChainPopup( Vector3 pos, int length ) {
    if ( HUDController.Instance ) {
      GameObject newPopup = Instantiate( HUDController.Instance.ExplosionChainPopup, UIMainController.Instance.windowsRoot );
      var popupTween = newPopup.GetComponent<UIExplosionChainPopupTween>();
      pos.z = 0;
      popupTween.pos = pos;
      popupTween.length = length;
      popupTween.ShowElement();
    }
  }

  public static void SetTaskPanel( UITaskPanelWindow _taskPanel ) {
    HUDController._taskPanelWindow = _taskPanel;
  }

  /// <summary>
  /// LoadLevelBalance must run first so currLevelBalance is current. The window name depends on
  /// complexity: 0 gives "TaskPanel" and 2 gives "TaskPanel2". The HUD is hidden while the panel is
  /// open, and HideTaskPanel is scheduled after the window's autoHideDelay to restore it.
  /// </summary>
  public void ShowTaskPanel(int levelNum) {
    LevelLoadController.LoadLevelBalance();
    int levelBalance = LevelLoadController.currLevelBalance.complexity;
    var ligthingType = levelBalance == 0 ? "TaskPanel" : "TaskPanel" + levelBalance;
    _taskPanelWindow = UIMainController.Instance.GetWindow<UITaskPanelWindow>( ligthingType );
    FieldCamera.Instance.InitField();
    HideHUD();
    _taskPanelWindow.SetData( LevelLoadController.GetLevelTasks( levelNum ) );
    _taskPanelWindow.OpenWindow();
    InvokeHelper.Invoke( HideTaskPanel, _taskPanelWindow.autoHideDelay, false );
  }

  /// <summary>
  /// Does nothing unless both the HUD and FieldCamera instances exist.
  /// </summary>
  public static void HideTaskPanel() {
    if ( HasInstance && FieldCamera.HasInstance ) {
      Instance.mHideTaskPanel();
    }
  }

  /// <summary>
  /// Clearing the field makes a second call, such as the scheduled one after a manual close, do
  /// nothing.
  /// </summary>
  private void mHideTaskPanel() {
    if ( _taskPanelWindow ) {
      ShowHUD();
      _taskPanelWindow.CloseWindow();
      _taskPanelWindow = null;
    }
  }

  /// <summary>
  /// Sets the inventory flag and slides in the user and settings panels.
  /// </summary>
  public static void ShowInventory() {
    Instance.inventory = true;
    Instance.UserPanelTrans.ShowElement();
    Instance.SettingsPanelTrans.ShowElement();
  }

  public static void HideInventory() {
    Instance.inventory = false;
    Instance.UserPanelTrans.HideElement();
    Instance.SettingsPanelTrans.HideElement();
  }

  /// <summary>
  /// true selects the win character and false the lose character; ShowWin and ShowLose do the same
  /// for each case.
  /// </summary>
  public static void ShowAlice( bool happy = false ) {
    if ( happy ) {
      Instance.characterWin.ShowElement();
    } else {
      Instance.characterLose.ShowElement();
    }
  }

  public static void HideAlice( bool happy = false ) {
    if ( happy ) {
      Instance.characterWin.HideElement();
    } else {
      Instance.characterLose.HideElement();
    }
  }

  public static void HideAllAlice() {
    if ( !HasInstance ) return;
    Instance.characterWin.HideElement();
    Instance.characterLose.HideElement();
  }

  /// <summary>
  /// Immediate mode hides both characters without playing their animations.
  /// </summary>
  public static void HideAliceImmediately() {
    Instance.characterWin.HideElement( UIAnimationMode.Immediate );
    Instance.characterLose.HideElement( UIAnimationMode.Immediate );
  }

  /// <summary>
  /// IHudEventHandler listeners are notified before the panels animate in. The energy and booster
  /// panels follow lock state, and the bought-booster panel appears only when it is ready.
  /// </summary>
  public static void ShowHUD() {
    Instance.hud = true;
    EventManager.Notify<IHudEventHandler>( ( x ) => { x.ShowHUD(); } );
    Instance.ProgressPanelTrans.ShowElement();
    ShowLightingButton();
    Instance.SettingsPanelTrans.ShowElement();
    ShowBoosterButton();
    if ( Instance.BoughtBoosterPanel.IsReady ) {
      Instance.BoughtBoosterPanelTrans.ShowElement();
    }
  }

  /// <summary>
  /// Unlike ShowHUD, every panel here hides without lock or readiness checks.
  /// </summary>
  public static void HideHUD() {
    if ( !HasInstance ) return;
    Instance.hud = false;
    Instance.ProgressPanelTrans.HideElement();
    HideLightingButton();
    Instance.SettingsPanelTrans.HideElement();
    HideBoosterButton();
    Instance.BoughtBoosterPanelTrans.HideElement();
  }

  public static void ShowWin() {
    Instance.characterWin.ShowElement();
  }

  public static void ShowLose() {
    Instance.characterLose.ShowElement();
  }

  /// <summary>
  /// Only the hammer button is affected.
  /// </summary>
  public static void HiddenLockBoosterButton( bool locked ) {
    if ( locked ) {
      Instance.hammerButton.Disable();
    } else {
      Instance.hammerButton.Enable();
    }
  }

  /// <summary>
  /// The energy panel is shown unless OrangeLighting is locked; without a GameController it is
  /// always shown.
  /// </summary>
  public static void ShowLightingButton() {
    if ( GameController.HasInstance ) {
      if ( !GameController.Instance.IsBoosterLocked( BoosterType.OrangeLighting ) ) {
        Instance.EnergyPanelTrans.ShowElement();
      }
    } else
      Instance.EnergyPanelTrans.ShowElement();
  }

  public static void HideLightingButton() {
    Instance.EnergyPanelTrans.HideElement();
  }

  public static void EnableBoosterButton() {
    if ( GameController.HasInstance ) {
      Instance.hammerButton.SetInteractable( !GameController.Instance.IsBoosterLocked( BoosterType.Hammer ) );
      Instance.gloveButton.SetInteractable( !GameController.Instance.IsBoosterLocked( BoosterType.Glove ) );
      Instance.crossRocketButton.SetInteractable( !GameController.Instance.IsBoosterLocked( BoosterType.CrossRocket ) );
    } else {
      // for local tests. If there is no GameController instance we set true to each boosters
      Instance.hammerButton.SetInteractable( true );
      Instance.gloveButton.SetInteractable( true );
      Instance.crossRocketButton.SetInteractable( true );
    }
  }

  /// <summary>
  /// Sets the underlying buttons directly rather than calling SetInteractable, which
  /// EnableBoosterButton uses.
  /// </summary>
  public static void DisableBoosterButton() {
    Instance.hammerButton.button.interactable = false;
    Instance.gloveButton.button.interactable = false;
    Instance.crossRocketButton.button.interactable = false;
  }

  /// <summary>
  /// The whole booster panel depends only on the Hammer lock; without a GameController it is always
  /// shown.
  /// </summary>
  public static void ShowBoosterButton() {
    if ( GameController.HasInstance ) {
      if ( !GameController.Instance.IsBoosterLocked( BoosterType.Hammer ) )
        Instance.BoosterPanelTrans.ShowElement();
    } else
      Instance.BoosterPanelTrans.ShowElement();
  }

  public static void HideBoosterButton() {
    Instance.BoosterPanelTrans.HideElement();
  }

  /// <summary>
  /// Each button is refreshed only if its reference exists.
  /// </summary>
  public static void RefreshBoosterButton() {
    if ( Instance.hammerButton ) {
      Instance.hammerButton.Refresh();
    }
    if ( Instance.crossRocketButton ) {
      Instance.crossRocketButton.Refresh();
    }
    if ( Instance.gloveButton ) {
      Instance.gloveButton.Refresh();
    }
  }

  /// <summary>
  /// Acts on the first HammerBoosterButton found under the booster panel.
  /// </summary>
  public static void DeselectBoosterButton() {
    Instance.BoosterPanelTrans.GetComponentInChildren<HammerBoosterButton>().DeselectBooster();
  }

  /// <summary>
  /// Shown only when the game settings enable skipEndButton.
  /// </summary>
  public static void ShowSkipEndButton() {
    if ( GameController.Instance.GameSettings.skipEndButton ) {
      Instance.SkipEndButtonTrans.ShowElement();
    }
  }

  public static void HideSkipEndButton() {
    Instance.SkipEndButtonTrans.HideElement();
  }

  /// <summary>
  /// Acts only while the button reports itself shown; it hides the button before notifying
  /// skip-reward handlers.
  /// </summary>
  public void OnSkipEndButtonClick() {
    if ( Instance.SkipEndButtonTrans.isElementShown ) {
      HideSkipEndButton();
      EventManager.Notify<ISkipRewardEventHandler>( ( ISkipRewardEventHandler handler ) => {
        handler.OnSkipReward();
      } );
    }
  }

  public void ShowComingSoon() {
    UIMainController.Instance.GetWindow<UIComingSoonPopup>( "ComingSoonPopup" ).SetDataComingSoon().OpenWindow();
  }
}
