/*
 * Quest journal window: the tab group is set up once at first creation; each open unlocks input
 * and refreshes tabs and quest helper conditions; each close blocks input and shows the HUD of the
 * "GameUI" window if one exists.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UIQuestJournalWindow : UIBaseJournalWindow, ILocalize
{
  protected bool init;
  [SerializeField]
  protected TabGroup tabGroup;
  [SerializeField]
  private List<UIBaseJournalHelper> _questsHelpers = new List<UIBaseJournalHelper>();

  public TabGroup TabGroup => tabGroup;

  protected override void CreateWindow()
  {
    base.CreateWindow();
    // The init flag limits tab setup and first-tab selection to one pass, so later CreateWindow
    // calls keep the current tab.
    if (init)
      return;
    tabGroup.Init();
    tabGroup.OpenTab(0);
    init = true;
  }

  public override void OpenWindow()
  {
    base.OpenWindow();
    UnlockInput();
    tabGroup.UpdateTabs();
    for (int index = 0; index < _questsHelpers.Count; ++index)
      _questsHelpers[index].UpdateConditions();
  }

  public override void CloseWindow()
  {
    base.CloseWindow();
    BlockInput();
    if (!UIMainController.Instance.HasWindow("GameUI"))
      return;
    UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
    if (!(window != null))
      return;
    window.ShowHUD();
  }

  public void OnLanguageSwitch()
  {
    // Before CreateWindow has run, the tab group is not initialized, so the update is skipped.
    if (!init)
      return;
    tabGroup.UpdateTabs();
  }

  public void OpenComingSoonPopup(string tabName)
  {
    ITab tab = this.TabGroup.GetTab(tabName);
    // The popup opens only for unavailable tabs.
    if (tab.IsAvailable)
      return;
    UIComingSoonPopup window = UIMainController.Instance.GetWindow<UIComingSoonPopup>("ComingSoonPopup");
    if (!(bool) window)
      return;
    window.SetDataJournalTab(tabName);
    window.OpenWindow();
  }
}
