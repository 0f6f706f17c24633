/*
 * Runs the match-3 start window: each time it opens, it shows the current match-3 level read from
 * the game controller, and its Play button asks the scene loader to start match-3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMatch3StartWindow : UISimpleWindow
{
    public RectTransform TasksListContainer;
    public GameObject TaskElevent;
    public TMP_Text MatchLevelCountText;
    public Button ButtonPlay;

    Dictionary<string, UIMatch3TaskElement> _taskList = new Dictionary<string, UIMatch3TaskElement>();

    protected override void CreateWindow()
    {
        base.CreateWindow();
        ButtonPlay.onClick.AddListener(new UnityEngine.Events.UnityAction(OnButtonPlayClick));
    }
    public override void OpenWindow()
    {
        base.OpenWindow();
        MatchLevelCountText.text = MonoSingleton<GameController>.Instance.GetMatch3Level().ToString();
    }
    void AddTaskElement()
    {
        var taskElement = Instantiate(TaskElevent.gameObject).GetComponent<UIMatch3TaskElement>();
        // Passing false keeps the clone's local layout values rather than preserving its world
        // position when it moves under the container.
        taskElement.transform.SetParent(TasksListContainer, false);
        taskElement.SetTask("apple", "Collect apple");
    }
    public void OnButtonPlayClick()
    {
        MonoSingleton<SceneLoader>.Instance.TryStartMatch3(false);
    }
}
